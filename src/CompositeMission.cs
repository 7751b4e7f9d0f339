/*
 * A mission that is completed only when every part is; with no parts, it is completed.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "compositeMission", menuName = "Game/Missions/compositeMission")]
public class CompositeMission : Mission
{
	public List<Mission> missions = new List<Mission>();

	public override bool IsCompleted => missions.TrueForAll(m => m.IsCompleted);
}
