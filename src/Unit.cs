/// <summary>
/// The giant, card type 1. It walks past enemy troops and goes for towers only.
/// </summary>
public class Unit : Troop
{
    protected override int cardType
    {
        get
        {
            return 1;
        }
    }

    protected override bool attacksTroops
    {
        get
        {
            return false;
        }
    }
}
