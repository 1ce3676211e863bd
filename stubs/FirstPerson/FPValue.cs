// Stand-in for the first-person package's value: a value that one component serves (Get) and
// others may set (Set), such as the controller's velocity or the camera's rotation.
using System;

public class FPValue<T>
{
    public Func<T> Get = () => default(T);
    public Action<T> Set = value => { };
}
