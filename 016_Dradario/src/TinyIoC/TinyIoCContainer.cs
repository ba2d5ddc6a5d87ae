// Stands in for the parts of the TinyIoC library (outside code, only its enums and type extender are
// copied into this folder) that this integration calls: Current, Register(...).AsSingleton() and
// Resolve with constructor injection. Written from the callers here; it is not the library's source.
namespace TinyIoC
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using TinyMessenger;

    internal sealed class TinyIoCContainer
    {
        internal sealed class RegisterOptions
        {
            private readonly Registration _registration;

            internal RegisterOptions(Registration registration)
            {
                _registration = registration;
            }

            /// <summary>
            /// The first Resolve builds the instance; every later Resolve returns it.
            /// </summary>
            public RegisterOptions AsSingleton()
            {
                _registration.IsSingleton = true;
                return this;
            }
        }

        internal sealed class Registration
        {
            public Type ImplementationType;
            public bool IsSingleton;
            public object Instance;
        }

        private static readonly TinyIoCContainer _current = new TinyIoCContainer();
        public static TinyIoCContainer Current
        {
            get { return _current; }
        }

        private readonly object _lock = new object();
        private readonly Dictionary<Type, Registration> _registrations = new Dictionary<Type, Registration>();

        public TinyIoCContainer()
        {
            // The messenger hub is resolved by its interface without being registered by the
            // callers: the container provides one hub for all of them.
            Register(typeof(ITinyMessengerHub), typeof(TinyMessengerHub)).AsSingleton();
        }

        public RegisterOptions Register<RegisterType>() where RegisterType : class
        {
            return Register(typeof(RegisterType), typeof(RegisterType));
        }

        /// <summary>
        /// A second registration of the same type replaces the first.
        /// </summary>
        public RegisterOptions Register(Type registerType, Type registerImplementation)
        {
            if (!registerType.IsAssignableFrom(registerImplementation))
                throw new ArgumentException(registerImplementation + " is not a " + registerType, "registerImplementation");
            var registration = new Registration { ImplementationType = registerImplementation };
            lock (_lock)
                _registrations[registerType] = registration;
            return new RegisterOptions(registration);
        }

        public ResolveType Resolve<ResolveType>() where ResolveType : class
        {
            return (ResolveType)Resolve(typeof(ResolveType));
        }

        /// <summary>
        /// A registered type gives its implementation (one instance when singleton); an
        /// unregistered concrete class is built anew on each call. Constructor arguments are
        /// resolved the same way.
        /// </summary>
        public object Resolve(Type resolveType)
        {
            Registration registration;
            lock (_lock)
                _registrations.TryGetValue(resolveType, out registration);

            if (registration == null)
            {
                if (resolveType.IsAbstract() || resolveType.IsInterface() || !resolveType.IsClass())
                    throw new InvalidOperationException("Unable to resolve type: " + resolveType.FullName);
                return Construct(resolveType);
            }
            if (!registration.IsSingleton)
                return Construct(registration.ImplementationType);
            lock (registration)
            {
                if (registration.Instance == null)
                    registration.Instance = Construct(registration.ImplementationType);
                return registration.Instance;
            }
        }

        private object Construct(Type implementationType)
        {
            // The constructor with the most parameters is used, as the callers' classes have one.
            var constructor = implementationType
                .GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(c => !c.IsPrivate)
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault();
            if (constructor == null)
                throw new InvalidOperationException("No constructor for type: " + implementationType.FullName);
            var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            return constructor.Invoke(arguments);
        }
    }
}
