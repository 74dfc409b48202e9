/*
 * Wraps a Unity container that has interception. Initialize must run first: it creates the
 * container and the ObjectContainer used for Register<T> and RegisterInstance lifetimes, and it
 * registers this object as IObjectFactory. Registration and aspect methods return this, so calls
 * can be chained. BindMVP registers a view and its presenter, switches both to interception,
 * resolves them and links each to the other.
 */
using System;
using System.Linq;
using Jaltedex.CTDS.Forms.PanelMemberDetails;
using Jaltedex.CTDS.Interceptors;
using Jaltedex.CTDS.MVP;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Unity.InterceptionExtension;

namespace Jaltedex.CTDS.Support
{
	public class IoC : IObjectFactory
	{
		private ObjectContainer objectContainer;
		private IUnityContainer unity;

		private Interception interception;
		private bool mvpAspectsConfigured;

		public T Inject<T>(T instance)
		{
			return unity.BuildUp<T>(instance);
		}

		public object Get(Type type)
		{
			return unity.Resolve(type);
		}

		public void Initialize()
		{
			objectContainer = new ObjectContainer();
			unity = new UnityContainer();
			interception = new Interception();
			unity.AddExtension(interception)
				 .RegisterInstance<IObjectFactory>(this);
		}

		public IoC Register<T>()
		{
			unity.RegisterType<T>(objectContainer.CreateLifetimeManager(typeof(T)));
			return this;
		}

		public IoC Register<TBase, TImplementation>() where TImplementation : TBase
		{
			Register(typeof (TBase), typeof (TImplementation));
			return this;
		}

		public IoC Register(Type baseType, Type concrete)
		{
			// Base-to-concrete mappings keep one instance per container, while Register<T> takes
			// its lifetime from objectContainer.
			unity.RegisterType(baseType, concrete, new ContainerControlledLifetimeManager());
			return this;
		}

		public IoC BindMVP<TView, TPresenter>() where TView : IView
													where TPresenter : IPresenter
		{
			// The two MVP policies are added once for all bindings. ViewInterceptor handles
			// members declared on Form types. PresenterInvokeInterceptor is built up by Unity,
			// given Order 1, and handles presenter members other than SetView.
			if (!mvpAspectsConfigured)
			{
				AddAspect("UIThreadPolicy", new ViewInterceptor(),
				          new MemberMatchingRule(x => typeof(System.Windows.Forms.Form).IsAssignableFrom(x.DeclaringType)));
				AddAspect("PresentersAsyncPolicy", unity.BuildUp<PresenterInvokeInterceptor>(
														new PresenterInvokeInterceptor { Order = 1 }),
														new MemberMatchingRule(x => typeof(IPresenter).IsAssignableFrom(x.DeclaringType)
																&& !x.Name.Equals("SetView")));
				mvpAspectsConfigured = true;
			}
			// Besides IPresenter, the presenter must implement exactly one interface derived from
			// it, because Single throws on none or several. For example, with IPresenter and one
			// IXPresenter, it registers under IXPresenter.
			Type presenterType = typeof (TPresenter).GetInterfaces().Single(x => x != typeof(IPresenter) && typeof(IPresenter).IsAssignableFrom(x));
			Register(presenterType, typeof(TPresenter))
				.Register<TView>()
				.Intercept<TView>()
				.Intercept(presenterType);
			// Resolving here creates the pair during binding and links them both ways.
			IPresenter presenter = (IPresenter)unity.Resolve(presenterType);
			TView view = unity.Resolve<TView>();
			presenter.View = view;
			view.Presenter = presenter;
			return this;
		}

		public T Get<T>()
		{
			return unity.Resolve<T>();
		}

		public IoC AddAspect<TCallHandler>(string policy, IMatchingRule matchingRule) where TCallHandler : ICallHandler
		{
			interception.AddPolicy(policy)
			            .AddMatchingRule(matchingRule)
			            .AddCallHandler<TCallHandler>();
			return this;
		}

		public IoC AddAspect(string policy, ICallHandler interceptor, IMatchingRule matchingRule)
		{
			interception.AddPolicy(policy)
			            .AddMatchingRule(matchingRule)
			            .AddCallHandler(interceptor);
			return this;
		}

		public IoC Intercept<T>()
		{
			return Intercept(typeof(T));
		}

		public IoC Intercept<T>(ICallHandler callHandler)
		{
			Type type = typeof (T);
			// The policy name joins the full type name, a "+" and the handler class name. The type
			// matching rule limits the handler to that type.
			return Intercept(type)
					.AddAspect(type + "+" + callHandler.GetType().Name, callHandler, new TypeMatchingRule(type));
		}

		public IoC Intercept<T, TCallHandler>() where TCallHandler : ICallHandler
		{
			return InterceptWith<TCallHandler>(typeof(T));
		}

		public IoC InterceptWith<TCallHandler>(Type type) where TCallHandler : ICallHandler
		{
			return Intercept(type)
					.AddAspect<TCallHandler>(type + "+" + typeof(TCallHandler).Name, new TypeMatchingRule(type));
		}

		public IoC Intercept(Type type)
		{
			// Interfaces get an interface proxy, while classes get a derived type, so only a
			// class's virtual members are intercepted.
			if (type.IsInterface)
			{
				interception.SetDefaultInterceptorFor(type, new InterfaceInterceptor());
			}
			else
			{
				interception.SetDefaultInterceptorFor(type, new VirtualMethodInterceptor());
			}

			return this;
		}

		public IoC RegisterInstance<T>(T obj)
		{
			unity.RegisterInstance(obj, objectContainer.CreateLifetimeManager(typeof(T)));
			return this;
		}
	}
}
