/// <summary>
/// Declares an empty plain class that has no members at all.
/// </summary>
public class EnumHolder
{

}
