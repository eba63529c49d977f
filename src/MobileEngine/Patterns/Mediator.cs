using System;
using System.Collections.Generic;

using MobileEngine.Interfaces;


namespace MobileEngine.Patterns
{
	/// <summary>
	/// 封装了视图与服务的介质
	/// </summary>
	public class Mediator : Notifier,IMediator
	{
		/// <summary>
		/// 介质名称
		/// </summary>
		protected int m_mediatorName;
		/// <summary>
		/// 视图组件
		/// 一个视图组件如Unity中的GameObject
		/// 不同的应用平台视图类型不同，可以是Unity3D组件，UI组件等
		/// </summary>
		protected object m_viewComponent;

		/// <summary>
		/// The name comes from the clock, so two mediators made in the same millisecond can get the
		/// same name.
		/// </summary>
		public Mediator()
			: this(new Random(DateTime.Now.Millisecond).Next() + DateTime.Now.Millisecond, null) { }

		public Mediator(int mediatorName)
			: this(mediatorName, null) { }

		/// <summary>
		/// The view may be null and set later through ViewComponent.
		/// </summary>
		public Mediator(int mediatorName, object viewComponent)
		{
			m_mediatorName = mediatorName;
			m_viewComponent = viewComponent;
		}

		/// <summary>
		/// 向全部服务列出订阅者的消息
		/// </summary>
		/// <returns></returns>
		public virtual IList<int> ListNotificationInterests()
		{
			// A fresh empty list on every call, so by default the mediator listens to nothing.
			return new List<int>();
		}

		/// <summary>
		/// 在当前模块发送消息时促发的事件
		/// </summary>
		/// <param name="notification"></param>
		public virtual void HandleNotification(INotification notification) { }

		/// <summary>
		/// 当前模块已经注册
		/// </summary>
		public virtual void OnRegister()
		{ }
		/// <summary>
		/// 当前模块已经被注销
		/// </summary>
		public virtual void OnRemove() { }

		/// <summary>
		/// 介质名称
		/// </summary>
		public virtual int MediatorName
		{
			get
			{ return m_mediatorName; }
		}

		/// <summary>
		/// 视图组件
		/// 一个视图组件如Unity中的GameObject
		/// 相应应用平台的视图类型，如WEB页面内的HTML片段等
		/// </summary>
		public virtual object ViewComponent
		{
			get
			{ return m_viewComponent; }
			set
			{ m_viewComponent = value; }
		}
	}
}
