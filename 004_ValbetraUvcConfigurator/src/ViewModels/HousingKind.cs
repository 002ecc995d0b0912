namespace Valbetra.Uvc.Configurator.ViewModels
{
    /// <summary>
    /// Housing kind, used by UpdateProgramm11BySocial.
    /// </summary>
    public enum HousingKind
    {
        Social,

        NonSocial
    }
}
