namespace GalteVelDialogueSystem
{
    /// <summary>
    /// A machine part that holds dialogue statements, read by index.
    /// </summary>
    public interface IStatementProvider
    {
        int StatementsCount { get; }

        DialogueStatement GetStatement(int index);
    }
}
