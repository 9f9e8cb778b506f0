/*
 * Runs a parameterless action while exposing, through static properties, which property chain that
 * action refers to. Execute takes the first member access in the expression and records its name.
 * It then walks the owner expressions down to the root, evaluating each owner and storing it with
 * the member name, the type and a document id taken from the owner or its parent model. The
 * compiled action is invoked afterwards and the recorded state is cleared, so PropertyName,
 * DisplayName and DocumentId hold values only while that action runs. All of this state is static
 * and shared by every caller.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Else.Base.Model;
using Else.Model.Items;

namespace Else.Report.Mapper
{
    public class FormExecuter
    {
        /// <summary>
        /// Owner entries ordered from the object that directly holds the accessed property out to
        /// the root of the chain.
        /// </summary>
        private static List<Member> members = new List<Member>();

        public static object Value { get; private set; }

        public static string DocumentId
        {
            get
            {
                // Yields the id of the nearest owner that has one, since the list starts with the
                // direct owner.
                foreach (var member in members)
                {
                    if (!string.IsNullOrEmpty(member.DocumentId))
                        return member.DocumentId;
                }
                return null;
            }
        }

        public static string PropertyName { get; private set; }

        public static string DisplayName
        {
            get
            {
                // Falls back to the bare property name when no owner was recorded, as for a member
                // access without an owner expression.
                if (members.Count > 0)
                    return members[0].DisplayName;
                else
                    return PropertyName;
            }
        }

        public static void Execute(Expression<Action> ea)
        {
            // Reset first, so leftovers from an earlier run cannot leak into this one.
            members.Clear();
            PropertyName = null;

            var del = ea.Compile();

            var list = new List<MemberExpression>();
            // Only the first member access found is used; for () => Set(x.A, y.B) that is x.A.
            GetMemberExpressions(ea, list);
            if (list.Count > 0)
            {
                Expression exp = list[0];
                string name = null;
                Type type = null;
                if (list[0] != null)
                {
                    name = list[0].Member.Name;
                    type = list[0].Type;
                    exp = list[0].Expression;

                    PropertyName = name;

                    // Trace for a captured local p and () => Set(p.Adresse.Ort). The first pass
                    // records the value of p.Adresse with name Ort, and the next records p with
                    // name Adresse. The last pass finds the closure constant, records it with name
                    // p and ends the loop.
                    while (exp != null)
                    {
                        var list1 = new List<MemberExpression>();
                        GetMemberExpressions(exp, list1);
                        var expMem = list1.Count > 0 ? list1[0] : null;

                        // Any owner that is neither a member access nor a constant, such as a
                        // method call result, stops parsing with an exception before the action
                        // runs.
                        if (expMem != null)
                        {
                            // Owners are evaluated by compiling and invoking their sub-expression,
                            // so getters along the chain run here and again when the action runs.
                            object obj = GetValue(expMem);
                            string docId = null;
                            if (obj is IModel)
                                docId = (obj as IModel).DocumentId;
                            else if (obj is ModelItemBase)
                            {
                                var model = (obj as ModelItemBase).ParentModel;
                                if (model != null)
                                    docId = model.DocumentId;
                            }
                            var member = new Member(obj, name, type, docId);
                            members.Add(member);

                            name = expMem.Member.Name;
                            type = expMem.Type;

                            exp = expMem.Expression;
                        }
                        else if (exp is ConstantExpression)
                        {
                            object obj = GetValue(exp as ConstantExpression);
                            string docId = null;
                            if (obj is IModel)
                                docId = (obj as IModel).DocumentId;
                            else if (obj is ModelItemBase)
                            {
                                var model = (obj as ModelItemBase).ParentModel;
                                if (model != null)
                                    docId = model.DocumentId;
                            }
                            var member = new Member(obj, name, type, docId);
                            members.Add(member);

                            exp = null;
                        }
                        else
                            throw new NotSupportedException(string.Format("Expression of type '{0}' can not be parsed", exp.GetType()));
                    }
                }
                else
                {
                    throw new NotSupportedException(string.Format("Expression of type '{0}' can not be parsed", exp.GetType()));
                }
            }

            // The action runs only after the chain is recorded, so code it calls can read the
            // static properties.
            del();

            members.Clear();
            PropertyName = null;
        }

        /// <summary>
        /// Collects member accesses in source order. It descends into lambda bodies, call
        /// arguments, unary operands such as conversions, and array elements. For a conditional it
        /// evaluates the test and follows only the chosen branch. Other node kinds add nothing.
        /// </summary>
        private static void GetMemberExpressions(Expression e, List<MemberExpression> list)
        {
            if (e is MemberExpression)
            {
                MemberExpression mem = e as MemberExpression;
                list.Add(mem);
            }
            else if (e is Expression<Action>)
            {
                GetMemberExpressions((e as Expression<Action>).Body, list);
            }
            else if (e is MethodCallExpression)
            {
                var mc = e as MethodCallExpression;

                foreach (var arg in mc.Arguments)
                {
                    GetMemberExpressions(arg, list);
                }
            }
            else if (e is UnaryExpression)
            {
                GetMemberExpressions((e as UnaryExpression).Operand, list);
            }
            else if (e is ConditionalExpression)
            {
                var c = e as ConditionalExpression;
                GetMemberExpressions((bool)GetValue(c.Test) ? c.IfTrue : c.IfFalse, list);
            }
            else if (e is NewArrayExpression)
            {
                var a = e as NewArrayExpression;
                foreach (var ex in a.Expressions)
                    GetMemberExpressions(ex, list);
            }
        }

        private static object GetValue(Expression e)
        {
            // Wraps the expression in a lambda without parameters, so it must not refer to any
            // lambda parameter.
            return Expression.Lambda(e).Compile().DynamicInvoke();
        }
    }
}
