namespace Valbetra.Uvc.Configurator.Models
{
    /// <summary>
    /// Board is a live device connection; Demo runs without one.
    /// </summary>
    public enum AppWorkMode
    {
        Board, 
        
        Demo
    }

    /// <summary>
    /// Интерфейс к абстрактному источнику информации о
    /// состоянии приложения.
    /// </summary>
    public interface IApplicationInformation
    {
        Policy.Account Account { get; set; }

        AppWorkMode Mode { get; set; }
    }
}
