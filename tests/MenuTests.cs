using System.Linq;
using UnityEngine;
using Xunit;

public class MenuTests
{
	[Fact]
	public void SinglePlayerLoadsMainWithHudAndStarterItems()
	{
		Game.Single();
		Assert.Equal("offline room", PhotonNetwork.room.name);
		Assert.Equal(1, Engine.loadedLevel);
		Assert.NotNull(Game.Me);
		Assert.Equal("100%", Game.Get<Transform>("Health").parent.FindChild("Text").GetComponent<UnityEngine.UI.Text>().text);
		Assert.Equal("30", Game.Text("magAmmo"));
		Game.Do("click InventoryBtn");
		Assert.Equal(new[] { "Flashlight", "Juice Box", "Chocolate Bar" }, Player.inventory.Select(i => i.name));
		Assert.NotNull(GameObject.Find("Inventory2").transform.Find("ScrollView/Content").Cast<Transform>().FirstOrDefault(s => s.Find("Text").GetComponent<UnityEngine.UI.Text>().text == "Juice Box (1)"));
	}
}
