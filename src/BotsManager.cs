/*
 * Keeps the scene's bot players and hands out a random one or the first.
 */
using System.Collections.Generic;

public class BotsManager : Singletone<BotsManager>
{
	public List<PlayerController> bots = new List<PlayerController>();

	public PlayerController RandomBot()
	{
		return (PlayerController)RandomUtility.GetRandom(bots.ToArray());
	}

	public PlayerController FirstBot()
	{
		return bots[0];
	}
}
