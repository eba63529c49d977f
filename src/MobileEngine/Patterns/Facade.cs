using System;
using System.Collections.Generic;

using MobileEngine.Interfaces;

namespace MobileEngine.Patterns
{
	/// <summary>
	/// 外观：全局唯一的消息中心，保存已注册的介质并把消息同步派发给关注它的介质
	/// </summary>
	public class Facade : IFacade
	{
		private static Facade m_instance;

		/// <summary>
		/// Made on first use, so Notifier field initialisers can capture it before Init runs.
		/// </summary>
		public static Facade Instance
		{
			get
			{
				if (m_instance == null)
					m_instance = new Facade();
				return m_instance;
			}
		}

		IFacade IFacade.Instance
		{
			get
			{ return this; }
		}

		/// <summary>
		/// Registration order is kept, so mediators hear a message in the order they registered.
		/// </summary>
		private List<IMediator> m_mediators = new List<IMediator>();
		private Dictionary<IMediator, IList<int>> m_interests = new Dictionary<IMediator, IList<int>>();

		protected Facade() { }

		/// <summary>
		/// 初始化：清空介质表
		/// </summary>
		public void Init()
		{
			m_mediators.Clear();
			m_interests.Clear();
		}

		/// <summary>
		/// The interests are read once; OnRegister runs at once, so a screen can show itself there.
		/// </summary>
		public void RegisterMediator(IMediator mediator)
		{
			if (m_interests.ContainsKey(mediator))
				return;
			m_mediators.Add(mediator);
			m_interests[mediator] = mediator.ListNotificationInterests();
			mediator.OnRegister();
		}

		public IMediator RemoveMediator(int mediatorName)
		{
			IMediator mediator = m_mediators.Find(m => m.MediatorName == mediatorName);
			if (mediator == null)
				return null;
			m_mediators.Remove(mediator);
			m_interests.Remove(mediator);
			mediator.OnRemove();
			return mediator;
		}

		public void SendNotification(int notificationName)
		{
			SendNotification(notificationName, null, null);
		}

		public void SendNotification(int notificationName, object body)
		{
			SendNotification(notificationName, body, null);
		}

		public void SendNotification(int notificationName, Action action)
		{
			SendNotification(notificationName, (object)action, null);
		}

		public void SendNotification(int notificationName, Action action, string type)
		{
			SendNotification(notificationName, (object)action, type);
		}

		/// <summary>
		/// Dispatch walks a copy of the table: a handler may remove itself or register another
		/// mediator, and only mediators still registered when their turn comes hear the message.
		/// </summary>
		public void SendNotification(int notificationName, object body, string type)
		{
			Note note = new Note(notificationName, body, type);
			foreach (IMediator mediator in m_mediators.ToArray())
			{
				IList<int> interests;
				if (m_interests.TryGetValue(mediator, out interests) && interests.Contains(notificationName))
					mediator.HandleNotification(note);
			}
		}

		/// <summary>
		/// Starts a purchase on the phone side, with the billing code of that id. It ends through
		/// FacadeListener's events, which MainMenu turns into PAY_SUCCESS and PAY_FAILED.
		/// </summary>
		public void DoBilling(int billingId)
		{
			PhoneSdk.pay(billingId, Global.billingIds[billingId]);
		}

		public void ShowInterstitial(AD_POS pos)
		{
			PhoneSdk.showInterstitial(pos.ToString());
		}

		/// <summary>
		/// 更多游戏
		/// </summary>
		public void ShowMoreGame(bool show)
		{
			if (show)
				UnityEngine.Application.OpenURL(Global.moreUrl);
		}

		/// <summary>
		/// 退出游戏
		/// </summary>
		public void OnQuit()
		{
			UnityEngine.Application.Quit();
		}

		private class Note : INotification
		{
			public Note(int name, object body, string type)
			{
				Name = name;
				Body = body;
				Type = type;
			}

			public int Name { get; private set; }
			public object Body { get; private set; }
			public string Type { get; private set; }
		}
	}
}
