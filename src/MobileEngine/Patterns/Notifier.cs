using System;


using MobileEngine.Interfaces;


namespace MobileEngine.Patterns
{
	/// <summary>
	/// 用于向观察者发送模块
	/// </summary>
	public class Notifier : INotifier
	{
		/// <summary>
		/// The hub is captured once, when the object is built. Every send below goes to that
		/// instance.
		/// </summary>
		private IFacade m_facade = MobileEngine.Patterns.Facade.Instance;

		public Notifier() { }

		/// <summary>
		/// 向观察者发送消息
		/// </summary>
		/// <param name="notificationName">消息名称</param>
		public virtual void SendNotification(int notificationName)
		{
			m_facade.SendNotification(notificationName);
		}

		/// <summary>
		/// 向观察者发送消息
		/// </summary>
		/// <param name="notificationName">消息名称</param>
		/// <param name="body">数据</param>
		public virtual void SendNotification(int notificationName, object body)
		{
			m_facade.SendNotification(notificationName, body);
		}

		/// <summary>
		/// 向观察者发送消息
		/// </summary>
		/// <param name="notificationName">消息名称</param>
		/// <param name="body">传递的数据</param>
		/// <param name="type">类型</param>
		public virtual void SendNotification(int notificationName, object body, string type)
		{
			m_facade.SendNotification(notificationName, body, type);
		}

		/// <summary>
		/// 向观察者发送消息
		/// </summary>
		/// <param name="notificationName">消息名称</param>
		/// <param name="action">回调</param>
		public virtual void SendNotification(int notificationName, Action action)
		{
			m_facade.SendNotification(notificationName, action);
		}

		/// <summary>
		/// 向观察者发送消息
		/// </summary>
		/// <param name="notificationName">消息名称</param>
		/// <param name="action">回调</param>
		/// <param name="type">类型</param>
		public virtual void SendNotification(int notificationName, Action action, string type)
		{
			// The cast binds the call to the object-body overload, so the callback travels as the
			// notification body.
			m_facade.SendNotification(notificationName, (object)action, type);
		}

		/// <summary>
		/// 外观类
		/// </summary>
		protected IFacade Facade
		{
			// Subclasses get the same captured hub, not a new lookup of Facade.Instance.
			get
			{ return m_facade; }
		}
	}
}
