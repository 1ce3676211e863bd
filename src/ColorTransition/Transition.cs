namespace ColorTransition
{
    /// <summary>
    /// A change from one state to another; two transitions between the same states are equal, so
    /// one can key a table of actions.
    /// </summary>
    public struct Transition
    {
        public State From { get; }
        public State To { get; }

        public Transition(State from, State to)
        {
            From = from;
            To = to;
        }

        public override string ToString()
        {
            return "Transition " + From + " -> " + To;
        }
    }
}
