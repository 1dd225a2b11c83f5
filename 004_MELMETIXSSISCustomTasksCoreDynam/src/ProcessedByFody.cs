/// <summary>
/// Constant version strings for Fody and its Costura add-in, with no other members.
/// </summary>
class ProcessedByFody
{
    internal const string FodyVersion = "3.3.5.0";

    internal const string Costura = "3.3.2.0";
}
