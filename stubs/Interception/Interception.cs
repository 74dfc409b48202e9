/*
 * Stand-in for Unity's interception extension (Microsoft.Practices.Unity.InterceptionExtension),
 * which no registry serves here, with the members this program calls. Proxies are built with
 * Castle DynamicProxy. A type given an InterfaceInterceptor resolves to a proxy of that interface
 * around the object the container built; a class given a VirtualMethodInterceptor is built as a
 * subclass proxy. Each call through a proxy runs the handlers of the policies whose rules all
 * match the called method, and those made by HandlerAttributes on the implementing method and its
 * class, lowest Order first and 0 last; the last link calls the real method.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using Castle.DynamicProxy;
using Microsoft.Practices.ObjectBuilder2;
using Microsoft.Practices.Unity.ObjectBuilder;

namespace Microsoft.Practices.Unity.InterceptionExtension
{
    public delegate IMethodReturn InvokeHandlerDelegate(IMethodInvocation input, GetNextHandlerDelegate getNext);

    public delegate InvokeHandlerDelegate GetNextHandlerDelegate();

    public interface ICallHandler
    {
        IMethodReturn Invoke(IMethodInvocation input, GetNextHandlerDelegate getNext);
        int Order { get; set; }
    }

    public interface IMatchingRule
    {
        bool Matches(MethodBase member);
    }

    public interface IMethodInvocation
    {
        IList<object> Arguments { get; }
        /// <summary>
        /// The interface's method for an interface proxy, the class's own method for a class proxy.
        /// </summary>
        MethodBase MethodBase { get; }
        /// <summary>
        /// The object behind the proxy.
        /// </summary>
        object Target { get; }
        IMethodReturn CreateMethodReturn(object returnValue);
    }

    public interface IMethodReturn
    {
        object ReturnValue { get; set; }
        Exception Exception { get; set; }
    }

    public abstract class HandlerAttribute : Attribute
    {
        public int Order { get; set; }

        public abstract ICallHandler CreateHandler(IUnityContainer container);
    }

    public class TypeMatchingRule : IMatchingRule
    {
        private readonly Type type;

        public TypeMatchingRule(Type type)
        {
            this.type = type;
        }

        public bool Matches(MethodBase member)
        {
            return member.DeclaringType == type;
        }
    }

    public class InterfaceInterceptor
    {
    }

    public class VirtualMethodInterceptor
    {
    }

    public class PolicyDefinition
    {
        private readonly IUnityContainer container;
        internal readonly List<IMatchingRule> Rules = new List<IMatchingRule>();
        internal readonly List<Lazy<ICallHandler>> Handlers = new List<Lazy<ICallHandler>>();

        internal PolicyDefinition(IUnityContainer container)
        {
            this.container = container;
        }

        public PolicyDefinition AddMatchingRule(IMatchingRule rule)
        {
            Rules.Add(rule);
            return this;
        }

        public PolicyDefinition AddCallHandler(ICallHandler handler)
        {
            Handlers.Add(new Lazy<ICallHandler>(() => handler));
            return this;
        }

        /// <summary>
        /// The container builds the handler the first time a matching method is called.
        /// </summary>
        public PolicyDefinition AddCallHandler<T>() where T : ICallHandler
        {
            Handlers.Add(new Lazy<ICallHandler>(() => container.Resolve<T>()));
            return this;
        }
    }

    public class Interception : UnityContainerExtension
    {
        private static readonly ProxyGenerator Generator = new ProxyGenerator();
        private readonly List<PolicyDefinition> policies = new List<PolicyDefinition>();
        private readonly HashSet<Type> interfaces = new HashSet<Type>();
        private readonly HashSet<Type> classes = new HashSet<Type>();
        private readonly ConcurrentDictionary<Tuple<MethodInfo, MethodInfo>, ICallHandler[]> handlers =
            new ConcurrentDictionary<Tuple<MethodInfo, MethodInfo>, ICallHandler[]>();

        protected override void Initialize()
        {
            // Interface proxies are made last, after the lifetime manager kept the plain object;
            // class proxies are made before the build plan, which then only injects properties.
            Context.Strategies.Add(new InterfaceProxyStrategy(this), UnityBuildStage.Setup);
            Context.Strategies.Add(new ClassProxyStrategy(this), UnityBuildStage.PreCreation);
        }

        /// <summary>
        /// The name is ignored in this stub, whereas Unity registers the policy in the container
        /// under it.
        /// </summary>
        public PolicyDefinition AddPolicy(string name)
        {
            var policy = new PolicyDefinition(Container);
            policies.Add(policy);
            return policy;
        }

        /// <summary>
        /// The interceptor argument is ignored in this stub and only the type is recorded, so the
        /// extension's own strategies build the proxy, whereas in Unity the given interceptor does.
        /// </summary>
        public Interception SetDefaultInterceptorFor(Type typeToIntercept, InterfaceInterceptor interceptor)
        {
            interfaces.Add(typeToIntercept);
            return this;
        }

        public Interception SetDefaultInterceptorFor(Type typeToIntercept, VirtualMethodInterceptor interceptor)
        {
            classes.Add(typeToIntercept);
            return this;
        }

        private ICallHandler[] HandlersFor(MethodInfo member, MethodInfo implementation)
        {
            return handlers.GetOrAdd(Tuple.Create(member, implementation), key =>
                policies.Where(x => x.Rules.All(rule => rule.Matches(member)))
                    .SelectMany(x => x.Handlers.Select(handler => handler.Value))
                    .Concat(implementation.GetCustomAttributes(typeof(HandlerAttribute), true)
                        .Concat(implementation.DeclaringType.GetCustomAttributes(typeof(HandlerAttribute), true))
                        .Select(x => ((HandlerAttribute) x).CreateHandler(Container)))
                    .OrderBy(x => x.Order == 0 ? int.MaxValue : x.Order)
                    .ToArray());
        }

        private class InterfaceProxyStrategy : BuilderStrategy
        {
            private readonly Interception owner;

            public InterfaceProxyStrategy(Interception owner)
            {
                this.owner = owner;
            }

            public override void PostBuildUp(IBuilderContext context)
            {
                var type = context.OriginalBuildKey.Type;
                if (context.Existing != null && owner.interfaces.Contains(type))
                {
                    context.Existing = Generator.CreateInterfaceProxyWithTarget(type, context.Existing, new CallInterceptor(owner));
                }
            }
        }

        private class ClassProxyStrategy : BuilderStrategy
        {
            private readonly Interception owner;

            public ClassProxyStrategy(Interception owner)
            {
                this.owner = owner;
            }

            public override void PreBuildUp(IBuilderContext context)
            {
                var type = context.BuildKey.Type;
                if (context.Existing == null && owner.classes.Contains(type))
                {
                    // The proxy is made with the class's parameterless constructor, so constructor
                    // dependencies are not injected and a class without one fails. Unity instead
                    // builds the derived type through its normal build plan.
                    context.Existing = Generator.CreateClassProxy(type, new CallInterceptor(owner));
                }
            }
        }

        private class CallInterceptor : IInterceptor
        {
            private readonly Interception owner;

            public CallInterceptor(Interception owner)
            {
                this.owner = owner;
            }

            public void Intercept(IInvocation invocation)
            {
                var member = invocation.Method.DeclaringType.IsInterface ? invocation.Method : invocation.MethodInvocationTarget;
                var chain = owner.HandlersFor(member, invocation.MethodInvocationTarget);
                if (chain.Length == 0)
                {
                    invocation.Proceed();
                    return;
                }
                var proceed = invocation.CaptureProceedInfo();
                InvokeHandlerDelegate callTarget = (input, next) =>
                {
                    try
                    {
                        proceed.Invoke();
                        return input.CreateMethodReturn(invocation.ReturnValue);
                    }
                    catch (Exception e)
                    {
                        return new MethodReturn {Exception = e};
                    }
                };
                // The position lives in this call's closure, so a handler may go on later on
                // another thread.
                var position = 0;
                GetNextHandlerDelegate getNext = () => ++position < chain.Length ? chain[position].Invoke : callTarget;
                var result = chain[0].Invoke(new MethodInvocation(invocation, member), getNext);
                if (result.Exception != null)
                {
                    ExceptionDispatchInfo.Capture(result.Exception).Throw();
                }
                invocation.ReturnValue = result.ReturnValue;
            }
        }

        private class MethodInvocation : IMethodInvocation
        {
            private readonly IInvocation invocation;

            public MethodInvocation(IInvocation invocation, MethodBase member)
            {
                this.invocation = invocation;
                MethodBase = member;
            }

            public IList<object> Arguments => invocation.Arguments;

            public MethodBase MethodBase { get; }

            public object Target => invocation.InvocationTarget;

            public IMethodReturn CreateMethodReturn(object returnValue)
            {
                return new MethodReturn {ReturnValue = returnValue};
            }
        }

        private class MethodReturn : IMethodReturn
        {
            public object ReturnValue { get; set; }
            public Exception Exception { get; set; }
        }
    }
}
