// Stand-in for the first-person package's message: Send calls every registered handler.
using System;

public class FPMessage
{
    public event Action Callbacks;

    public void Send()
    {
        Callbacks?.Invoke();
    }
}
