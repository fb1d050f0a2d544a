// Stand-in for Ninject: a small container with only what the BelleVia exe's Program and modules use. Bindings
// come from modules; Get<T> resolves the single binding of a service (or builds an unbound
// concrete class), GetAll<T> every binding in binding order. Constructors are injected,
// singletons are kept per binding, and Dispose disposes the IDisposable singletons created.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Ninject.Modules;

namespace Ninject
{
    public interface IKernel
    {
        T Get<T>();
        IEnumerable<T> GetAll<T>();
    }

    public interface IContext
    {
        IKernel Kernel { get; }
    }

    public class StandardKernel : IKernel, IContext, IDisposable
    {
        private readonly List<Binding> bindings = new List<Binding>();
        private readonly List<IDisposable> disposables = new List<IDisposable>();
        private readonly Dictionary<Type, Binding> selfBindings = new Dictionary<Type, Binding>();
        private readonly HashSet<Binding> activating = new HashSet<Binding>();
        private readonly object sync = new object();

        public StandardKernel(params INinjectModule[] modules)
        {
            // Each module must be a NinjectModule, or this cast throws InvalidCastException.
            // Ninject loads any INinjectModule and passes it the kernel, which this stub does not
            // do.
            foreach (NinjectModule module in modules)
            {
                module.Load();
                bindings.AddRange(module.Bindings);
            }
        }

        IKernel IContext.Kernel => this;

        public T Get<T>() => (T)Resolve(typeof(T));

        public IEnumerable<T> GetAll<T>()
        {
            lock (sync)
                return bindings.Where(b => b.Service == typeof(T)).Select(b => (T)Activate(b)).ToArray();
        }

        public void Dispose()
        {
            lock (sync)
            {
                for (int i = disposables.Count - 1; i >= 0; i--)
                    disposables[i].Dispose();
                disposables.Clear();
            }
        }

        private object Resolve(Type service)
        {
            lock (sync)
            {
                var found = bindings.Where(b => b.Service == service).ToList();
                // More than one binding throws InvalidOperationException here, and so do a missing
                // binding and a cycle. Ninject throws its ActivationException in these cases.
                if (found.Count > 1)
                    throw new InvalidOperationException($"More than one binding for {service}.");
                if (found.Count == 1)
                    return Activate(found[0]);
                if (IsSelfBindable(service))
                {
                    // An unbound concrete class gets its own binding, without singleton scope.
                    if (!selfBindings.TryGetValue(service, out var self))
                        selfBindings[service] = self = new Binding(service) { Implementation = service };
                    return Activate(self);
                }
                throw new InvalidOperationException($"No binding for {service}.");
            }
        }

        private bool CanResolve(Type type) => bindings.Any(b => b.Service == type) || IsSelfBindable(type);

        private static bool IsSelfBindable(Type type) =>
            type.IsClass && !type.IsAbstract && type != typeof(string) && !type.ContainsGenericParameters;

        private object Activate(Binding binding)
        {
            if (binding.Singleton && binding.Instance != null)
                return binding.Instance;
            if (!activating.Add(binding))
                throw new InvalidOperationException($"Cyclic dependency while activating {binding.Service}.");
            try
            {
                object instance = binding.Method != null ? binding.Method(this) : Construct(binding);
                if (binding.Singleton)
                {
                    binding.Instance = instance;
                    if (instance is IDisposable disposable)
                        disposables.Add(disposable);
                }
                return instance;
            }
            finally
            {
                activating.Remove(binding);
            }
        }

        // Uses the public constructor with the most parameters that can all be supplied.
        private object Construct(Binding binding)
        {
            // An [Inject] attribute on a constructor is not looked at here. Ninject prefers such a
            // constructor over the one with the most resolvable parameters.
            var constructor = binding.Implementation.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => binding.Arguments.ContainsKey(p.Name) || CanResolve(p.ParameterType)));
            if (constructor == null)
                throw new InvalidOperationException($"No constructor of {binding.Implementation} can be resolved.");
            var arguments = constructor.GetParameters()
                .Select(p => binding.Arguments.TryGetValue(p.Name, out var argument) ? argument(this) : Resolve(p.ParameterType))
                .ToArray();
            try
            {
                return constructor.Invoke(arguments);
            }
            catch (TargetInvocationException ex)
            {
                ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                throw;
            }
        }
    }

    internal class Binding
    {
        public Binding(Type service) { Service = service; }

        public Type Service { get; }
        public Type Implementation { get; set; }
        public Func<IContext, object> Method { get; set; }
        public bool Singleton { get; set; }
        public object Instance { get; set; }
        public Dictionary<string, Func<IContext, object>> Arguments { get; } = new Dictionary<string, Func<IContext, object>>();
    }

    // What Bind<T>() returns; each call sets one part of the binding.
    public class BindingSyntax<T>
    {
        private readonly Binding binding;

        internal BindingSyntax(Binding binding) { this.binding = binding; }

        public BindingSyntax<T> ToSelf() => To(typeof(T));

        public BindingSyntax<T> To<TImplementation>() where TImplementation : T => To(typeof(TImplementation));

        public BindingSyntax<T> ToMethod(Func<IContext, T> method)
        {
            binding.Method = context => method(context);
            return this;
        }

        public BindingSyntax<T> InSingletonScope()
        {
            binding.Singleton = true;
            return this;
        }

        public BindingSyntax<T> WithConstructorArgument(string name, object value) =>
            WithConstructorArgument(name, context => value);

        public BindingSyntax<T> WithConstructorArgument(string name, Func<IContext, object> callback)
        {
            binding.Arguments[name] = callback;
            return this;
        }

        private BindingSyntax<T> To(Type implementation)
        {
            binding.Implementation = implementation;
            return this;
        }
    }
}

namespace Ninject.Modules
{
    public interface INinjectModule
    {
        void Load();
    }

    public abstract class NinjectModule : INinjectModule
    {
        internal readonly List<Binding> Bindings = new List<Binding>();

        public abstract void Load();

        protected BindingSyntax<T> Bind<T>()
        {
            var binding = new Binding(typeof(T)) { Implementation = typeof(T) };
            Bindings.Add(binding);
            return new BindingSyntax<T>(binding);
        }
    }
}
