/*
 * Evaluates a parameterless lambda and breaks its member-access chain into owner/property pairs.
 * For example, with () => a.B.C, Value is the result of the whole expression and PropertyName is
 * C. The parse then walks outward from the final property to the root constant. At each step it
 * records the object that owns the property, the property's name and type, and a document id found
 * on that object. DisplayName and DocumentId are read from that list after the constructor has
 * filled it.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Else.Report.Mapper
{
    /// <summary>
    /// Expression helper for dot net form.
    /// </summary>
    /// <typeparam name="T">Type of expression.</typeparam>
    public class FormExpression<T>
    {
        /// <summary>
        /// Ordered from the owner of the final property outward; index 0 owns PropertyName.
        /// </summary>
        private List<Member> members = new List<Member>();

        /// <summary>
        /// Initializes a new instance of the <see cref="FormExpression{T}" /> class.
        /// </summary>
        /// <param name="exp">Real expression.</param>
        public FormExpression(Expression<Func<T>> exp)
        {
            if (exp == null)
            {
                throw new ArgumentNullException("exp");
            }

            // Throws NotSupportedException when the body, or any link in its chain, is not a
            // member access, method call, conversion, conditional or constant.
            ParseExpression(exp);
        }

        /// <summary>
        /// Gets value of expression
        /// </summary>
        public T Value { get; private set; }

        /// <summary>
        /// Gets main document id.
        /// </summary>
        public string DocumentId
        {
            get
            {
                // Because of the list order, this returns the id of the owner closest to the final
                // property.
                foreach (Member member in members)
                {
                    if (!string.IsNullOrEmpty(member.DocumentId))
                    {
                        return member.DocumentId;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Gets expression property name.
        /// </summary>
        public string PropertyName { get; private set; }

        /// <summary>
        /// Gets display name of expression member.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // The list stays empty when the final property is static, because its Expression
                // is null and the loop never runs.
                if (members.Count > 0)
                {
                    return members[0].DisplayName;
                }

                return PropertyName;
            }
        }

        /// <summary>
        /// Gets all members of expression.
        /// </summary>
        public IEnumerable<Member> Members
        {
            get
            {
                return members;
            }
        }

        private void ParseExpression(Expression<Func<T>> exp)
        {
            // Runs the full expression once, so any exception it throws escapes from the
            // constructor.
            Func<T> getRealValue = exp.Compile();
            Value = getRealValue();

            var itExp = exp.Body;
            string lastProperty = null;
            Type lastPropertyType = null;

            // Method calls and conversions around the final member are unwrapped here, so a member
            // access inside them names the result.
            var target = GetMemberExpression(itExp);
            if (target != null)
            {
                lastProperty = target.Member.Name;
                lastPropertyType = target.Type;
                itExp = target.Expression;
            }
            else
            {
                throw new NotSupportedException(string.Format("Expression of type '{0}' can not be parsed", itExp.GetType()));
            }

            PropertyName = lastProperty;

            // Each pass evaluates one link and moves to its parent expression; with () => a.B.C,
            // the first pass pairs the value of a.B with C, and the next pairs the value of a with
            // B.
            while (itExp != null)
            {
                var memberExp = GetMemberExpression(itExp);
                if (memberExp != null)
                {
                    // Compiles and runs this sub-expression on its own; a null value makes the
                    // Member constructor throw.
                    object member = GetValue(memberExp);

                    string documentId = null;
                    // A model supplies its own id, while a model item falls back to its parent
                    // model's id, which stays null when there is no parent.
                    if (member is Else.Base.Model.IModel mod)
                    {
                        documentId = mod.DocumentId;
                    }
                    else if (member is Else.Model.Items.ModelItemBase memMod)
                    {
                        Else.Base.Model.IModel parentModel = memMod.ParentModel;
                        if (parentModel != null)
                        {
                            documentId = parentModel.DocumentId;
                        }
                    }

                    var mem = new Member(member, lastProperty, lastPropertyType, documentId);
                    members.Add(mem);

                    // Saved so the next owner up the chain is paired with this member's name.
                    lastProperty = memberExp.Member.Name;
                    lastPropertyType = memberExp.Type;
                    itExp = memberExp.Expression;
                }
                else if (itExp is ConstantExpression)
                {
                    // A constant has no parent, so it ends the walk and is recorded as the
                    // outermost owner.
                    object member = GetValue(itExp as ConstantExpression);
                    string documentId = null;
                    if (member is Else.Base.Model.IModel mod)
                    {
                        documentId = mod.DocumentId;
                    }
                    else if (member is Else.Model.Items.ModelItemBase memMod)
                    {
                        Else.Base.Model.IModel parentModel = memMod.ParentModel;
                        if (parentModel != null)
                        {
                            documentId = parentModel.DocumentId;
                        }
                    }

                    var mem = new Member(member, lastProperty, lastPropertyType, documentId);
                    members.Add(mem);
                    itExp = null;
                }
                else
                {
                    throw new NotSupportedException(string.Format("Expression of type '{0}' can not be parsed", itExp.GetType()));
                }
            }
        }

        private static MemberExpression GetMemberExpression(Expression e)
        {
            MemberExpression me = null;
            if (e is MemberExpression memberExpression)
            {
                me = memberExpression;
            }
            else if (e is MethodCallExpression mce)
            {
                // Only arguments are searched, never the instance the method is called on, and the
                // first argument that yields a member expression wins.
                foreach (Expression ex in mce.Arguments)
                {
                    MemberExpression res = GetMemberExpression(ex);
                    if (res != null)
                    {
                        me = res;
                        break;
                    }
                }
            }
            else if (e is UnaryExpression ue)
            {
                me = GetMemberExpression(ue.Operand);
            }
            else if (e is ConditionalExpression ce)
            {
                // The test is evaluated at parse time, so only the branch taken at that moment is
                // followed.
                me = ((bool)GetValue(ce.Test))
                    ? GetMemberExpression(ce.IfTrue)
                    : GetMemberExpression(ce.IfFalse);
            }

            return me;
        }

        private static object GetValue(Expression e)
        {
            // Builds and compiles a new lambda on every call, so a chain with n links is compiled
            // n more times.
            return Expression.Lambda(e).Compile().DynamicInvoke();
        }
    }
}
