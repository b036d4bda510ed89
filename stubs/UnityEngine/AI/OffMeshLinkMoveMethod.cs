// Stand-in for the enum of Unity's NavMesh sample scripts (AgentLinkMover) that the game's agent script uses.
public enum OffMeshLinkMoveMethod
{
	Teleport,
	NormalSpeed,
	Parabola
}
