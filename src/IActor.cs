/// <summary>
/// A class that takes a turn each game turn. 
/// </summary>
interface IActor
{
    /// <summary>
    /// What to do during that turn.
    /// </summary>
    void NextMove();
}
