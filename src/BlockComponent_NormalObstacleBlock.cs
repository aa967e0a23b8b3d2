/// <summary>
/// Adds nothing to the turn-gated, ObstacleManager-registered base behaviour.
/// </summary>
public class BlockComponent_NormalObstacleBlock : BlockComponent_BlockObstacle
{
}
