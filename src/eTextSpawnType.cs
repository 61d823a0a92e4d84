/// <summary>
/// Names kinds of spawned text: alerts, scores, character scores and gold.
/// </summary>
public enum eTextSpawnType
{
    TEXT_ALERT,
    SCORE,
    CHAR_SCORE,
    CHAR_GOLD
}
