/// <summary>
/// Holds one quest objective's text, its current counter and a status.
/// </summary>
public class DataItemQuestsProgress
{
    public string objectiveText;
    public int objectiveCurrentCounter;
    public int status;
}
