// Stand-in for Caliburn.Micro, written for Else from the program's callers; not the library's code.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace Caliburn.Micro
{
    /// <summary>
    /// A small container: instances, singletons and per-request types, with constructor
    /// injection (greediest public constructor, parameters resolved from the container) and
    /// property injection for BuildUp.
    /// </summary>
    public class SimpleContainer
    {
        private readonly List<KeyValuePair<Type, Func<object>>> entries = new List<KeyValuePair<Type, Func<object>>>();

        public void Instance<TService>(TService instance)
        {
            Register(typeof(TService), () => instance);
        }

        public void Singleton<TService, TImplementation>()
            where TImplementation : TService
        {
            object singleton = null;
            object gate = new object();
            Register(typeof(TService), () =>
            {
                lock (gate)
                {
                    return singleton ?? (singleton = BuildInstance(typeof(TImplementation)));
                }
            });
        }

        public void PerRequest<TService, TImplementation>()
            where TImplementation : TService
        {
            Register(typeof(TService), () => BuildInstance(typeof(TImplementation)));
        }

        /// <summary>
        /// The first instance registered for the service, or null if there is none. Services are
        /// registered without keys, so a lookup with a key finds nothing.
        /// </summary>
        public object GetInstance(Type service, string key)
        {
            if (key != null)
            {
                return null;
            }

            Func<object> create;
            lock (entries)
            {
                create = entries.FirstOrDefault(e => e.Key == service).Value;
            }

            return create?.Invoke();
        }

        public IEnumerable<object> GetAllInstances(Type service)
        {
            List<Func<object>> matches;
            lock (entries)
            {
                matches = entries.Where(e => e.Key == service).Select(e => e.Value).ToList();
            }

            return matches.Select(create => create()).ToList();
        }

        /// <summary>Sets the empty public interface-typed properties for which a service is registered.</summary>
        public void BuildUp(object instance)
        {
            IEnumerable<PropertyInfo> properties = instance.GetType()
                .GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.CanWrite && p.PropertyType.IsInterface && p.GetIndexParameters().Length == 0);

            foreach (PropertyInfo property in properties)
            {
                if (property.GetValue(instance) == null)
                {
                    object value = GetInstance(property.PropertyType, null);
                    if (value != null)
                    {
                        property.SetValue(instance, value);
                    }
                }
            }
        }

        private void Register(Type service, Func<object> create)
        {
            lock (entries)
            {
                entries.Add(new KeyValuePair<Type, Func<object>>(service, create));
            }
        }

        private object BuildInstance(Type type)
        {
            ConstructorInfo constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
            {
                throw new InvalidOperationException("No public constructor found for " + type.FullName + ".");
            }

            object[] arguments = constructor.GetParameters()
                .Select(p => GetInstance(p.ParameterType, null) ?? (p.HasDefaultValue ? p.DefaultValue : null))
                .ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException ex) when (ex.InnerException != null)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }
}
