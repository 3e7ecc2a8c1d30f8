/// <summary>
/// An entity type whose enemy-range enum holds one value, OutOfRange.
/// </summary>
public class NPCPlayerApex : BaseEntity
{
    public enum EnemyRangeEnum
    {
        OutOfRange
    }
}
