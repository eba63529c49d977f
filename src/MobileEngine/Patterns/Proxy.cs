using System;

using MobileEngine.Interfaces;

namespace MobileEngine.Patterns
{
	/// <summary>
	/// 模型基类
	/// </summary>
	public class Proxy : Notifier
		, IProxy
	{
		/// <summary>
		/// 模块名称
		/// </summary>
		protected int m_proxyName;
		/// <summary>
		/// 数据
		/// </summary>
		protected object m_data;

		/// <summary>
		/// Random name as in Mediator. Proxies made in the same millisecond can share it.
		/// </summary>
		public Proxy()
			: this(new Random(DateTime.Now.Millisecond).Next() + DateTime.Now.Millisecond, null) { }

		public Proxy(int proxyName)
			: this(proxyName, null) { }

		public Proxy(int proxyName, object data)
		{
			m_proxyName = proxyName;

			// Null data leaves m_data null. Data can replace it later, including with null.
			if (data != null)
				m_data = data;
		}

		/// <summary>
		/// 当前模块已经注册
		/// </summary>
		public virtual void OnRegister()
		{ }

		/// <summary>
		/// 当前模块已经被注销
		/// </summary>
		public virtual void OnRemove()
		{ }

		/// <summary>
		/// 模块名称
		/// </summary>
		public virtual int ProxyName
		{
			get
			{ return m_proxyName; }
		}

		/// <summary>
		/// 数据
		/// </summary>
		public virtual object Data
		{
			get
			{ return m_data; }
			set
			{ m_data = value; }
		}
	}
}
