using System;
using System.Collections.Generic;

namespace MobileEngine.Interfaces
{
	/// <summary>
	/// 消息：名称、数据与类型
	/// </summary>
	public interface INotification
	{
		int Name { get; }
		object Body { get; }
		string Type { get; }
	}

	/// <summary>
	/// 消息发送者
	/// </summary>
	public interface INotifier
	{
		void SendNotification(int notificationName);
		void SendNotification(int notificationName, object body);
		void SendNotification(int notificationName, object body, string type);
		void SendNotification(int notificationName, Action action);
		void SendNotification(int notificationName, Action action, string type);
	}

	/// <summary>
	/// 外观：发送消息并管理介质
	/// </summary>
	public interface IFacade : INotifier
	{
		/// <summary>
		/// The hub itself, so code that reaches the hub through Notifier's Facade property can
		/// still write Facade.Instance.
		/// </summary>
		IFacade Instance { get; }
		void RegisterMediator(IMediator mediator);
		IMediator RemoveMediator(int mediatorName);
	}

	/// <summary>
	/// 介质
	/// </summary>
	public interface IMediator
	{
		IList<int> ListNotificationInterests();
		void HandleNotification(INotification notification);
		void OnRegister();
		void OnRemove();
		int MediatorName { get; }
		object ViewComponent { get; set; }
	}

	/// <summary>
	/// 模型
	/// </summary>
	public interface IProxy
	{
		void OnRegister();
		void OnRemove();
		int ProxyName { get; }
		object Data { get; set; }
	}
}
