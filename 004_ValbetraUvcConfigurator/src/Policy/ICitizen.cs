namespace Valbetra.Uvc.Configurator.Policy
{
    /// <summary>
    /// Interface of the credentials wearer.
    /// </summary>
    public interface ICitizen
    {
        /// <summary>
        /// A citizen is either free or arrested; Arrest and Release switch it, and Id names what is
        /// being controlled.
        /// </summary>
        bool IsFree { get; }

        CitizenId Id { get; }

        void Arrest();

        void Release();
    }
}
