// Stand-in for Caliburn.Micro, written for Else from the program's callers; not the library's code.
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Caliburn.Micro
{
    public static class ExpressionExtensions
    {
        /// <summary>
        /// Returns the member named by a lambda such as <c>() => this.Name</c>
        /// (a conversion to object around the member is looked through).
        /// </summary>
        public static MemberInfo GetMemberInfo(this Expression expression)
        {
            Expression body = expression is LambdaExpression lambda ? lambda.Body : expression;
            if (body is UnaryExpression unary && unary.NodeType == ExpressionType.Convert)
            {
                body = unary.Operand;
            }

            if (body is MemberExpression member)
            {
                return member.Member;
            }

            throw new ArgumentException("The expression does not name a member: " + expression, nameof(expression));
        }
    }
}
