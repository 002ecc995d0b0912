namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// Housing kind, used by UpdateProgram11BySocial.
    /// </summary>
    public enum HousingKind
    {
        Social,

        NonSocial
    }
}
