// Stand-in for the Unity engine's UnityEngine.ObstacleAvoidanceType: how a navigation agent avoids others.
namespace UnityEngine
{
	public enum ObstacleAvoidanceType
	{
		NoObstacleAvoidance = 0,
		MedQualityObstacleAvoidance = 2
	}
}
