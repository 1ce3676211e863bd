/// <summary>
/// The touch controls' axes: the look pad answers LookAxisCallback for "Mouse X" and "Mouse Y".
/// </summary>
public static class InputMobile
{
    public static event eg_RawAxisEventHandler LookAxisCallback;
}
