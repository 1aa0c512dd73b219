namespace ValdeTra.support.Validators
{
    /// <summary>
    /// Turns a user's text into a checked duration.
    /// </summary>
    public interface IValidator
    {
        Duration GetValidatedUserInput(string input);
    }
}
