/// <summary>
/// One of the four skeletons of card type 2.
/// </summary>
public class Skeleton : Troop
{
    protected override int cardType
    {
        get
        {
            return 2;
        }
    }
}
