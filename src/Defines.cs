/// <summary>
/// Holds the module name constant for this interface.
/// </summary>
struct Defines
{
    public const string ModuleName = "PMMI";
} // struct Defines
