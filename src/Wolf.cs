/// <summary>
/// The wolf, card type 6.
/// </summary>
public class Wolf : Troop
{
    protected override int cardType
    {
        get
        {
            return 6;
        }
    }
}
