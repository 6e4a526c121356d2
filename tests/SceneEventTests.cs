/*
 * Checks Scene's named events: a listener runs on TriggerEvent and stops once it is removed with
 * StopListening.
 */
using Xunit;

public class SceneEventTests : GameTest
{
	[Fact]
	public void AListenerRunsOnTriggerUntilItStopsListening()
	{
		int calls = 0;
		UnityEngine.Events.UnityAction listener = () => calls++;
		Scene.StartListening("UpdateCoin", listener);
		Scene.TriggerEvent("UpdateCoin");
		Scene.StopListening("UpdateCoin", listener);
		Scene.TriggerEvent("UpdateCoin");
		Assert.Equal(1, calls);
	}
}
