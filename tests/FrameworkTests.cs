/*
 * Tests for the notification framework and the two JSON mappers. Each mediator test calls
 * Facade.Instance.Init first, registers Listeners under numbers no other test uses, sends
 * notifications through the shared Facade singleton and checks what each Listener recorded. The
 * JSON test parses one document with both PyJsonMapper and RJsonMapper under a comma-decimal
 * culture and expects the same renamed keys from each.
 */
using System.Collections.Generic;
using System.Globalization;
using LitJson;
using MobileEngine.Interfaces;
using MobileEngine.Patterns;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class FrameworkTests
{
	/// <summary>
	/// Records every notification it is given; with removeSelf set, it unregisters itself from
	/// inside its own handler.
	/// </summary>
	class Listener : Mediator
	{
		public List<INotification> heard = new List<INotification>();
		public bool removeSelf;

		public Listener(int name) : base(name) { }

		public override IList<int> ListNotificationInterests()
		{
			return new List<int> { 1, 2 };
		}

		public override void HandleNotification(INotification notification)
		{
			heard.Add(notification);
			if (removeSelf)
				Facade.Instance.RemoveMediator(MediatorName);
		}
	}

	[Fact]
	public void MediatorHearsOnlyItsNamesWithTheBody()
	{
		Facade.Instance.Init();
		Listener a = new Listener(7001);
		Facade.Instance.RegisterMediator(a);
		// Name 3 is not among the interests 1 and 2, so only the second send is recorded.
		Facade.Instance.SendNotification(3, "no");
		Facade.Instance.SendNotification(2, 44);
		Assert.Single(a.heard);
		Assert.Equal(2, a.heard[0].Name);
		Assert.Equal(44, a.heard[0].Body);
	}

	[Fact]
	public void MediatorRemovedInItsHandlerHearsNothingMore()
	{
		Facade.Instance.Init();
		Listener a = new Listener(7002) { removeSelf = true };
		Listener b = new Listener(7003);
		Facade.Instance.RegisterMediator(a);
		Facade.Instance.RegisterMediator(b);
		// The first send makes a remove itself while the Facade is delivering, so the second send
		// reaches only b: a ends with one notification, b with two.
		Facade.Instance.SendNotification(1);
		Facade.Instance.SendNotification(1);
		Assert.Single(a.heard);
		Assert.Equal(2, b.heard.Count);
	}

	[Fact]
	public void JsonMappersCamelCaseKeysAndDropHiddenOnes()
	{
		string json = "{\"user_name\":\"ann \\\"a\\\\b\\\"\\n\",\"_id\":3,\"__hidden\":{\"deep\":[1,{\"x\":2}]},\"last_seen_at\":[1,2],\"is_vip\":true,\"speed\":1.5}";
		// Strings keep their escapes, and booleans and decimals stay JSON under a comma-decimal culture.
		CultureInfo was = CultureInfo.CurrentCulture;
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		foreach (JsonData data in new[] { PyJsonMapper.ToObject<JsonData>(json), RJsonMapper.ToObject<JsonData>(json) })
		{
			Assert.Equal("ann \"a\\b\"\n", (string)data["userName"]);
			Assert.Equal(3, (int)data["_id"]);
			Assert.Equal(2, data["lastSeenAt"].Count);
			Assert.True((bool)data["isVip"]);
			Assert.Equal(1.5, (double)data["speed"]);
			// Five keys remain: snake_case keys become camelCase, "_id" keeps its single
			// underscore, and "__hidden" is dropped along with its nested object.
			Assert.Equal(5, data.Count);
		}
		CultureInfo.CurrentCulture = was;
	}
}
