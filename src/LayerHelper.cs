/// <summary>
/// Holds Unity layer indices as constants; build a layer mask with 1 &lt;&lt; value.
/// </summary>
public static class LayerHelper
{
    public const int IGNORERAYCAST = 2;
    public const int PLAYERLAYER = 30;
    public const int PLAYERTRIGGER = 15;
    public const int ITEM = 8;
    public const int FRIEND = 10;
}
