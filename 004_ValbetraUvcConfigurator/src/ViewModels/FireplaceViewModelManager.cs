/*
 * Supplies the fireplace presence choice: it passes the generic EnumViewModelManager NotPresent,
 * the list of both values in order, and GetTitle, which maps each value to its localized resource
 * text.
 */
using Valbetra.Uvc.Configurator.Properties;
using Valbetra.Uvc.Rtdb.Config;
using System;

namespace Valbetra.Uvc.Configurator.ViewModels
{
    public class FireplaceViewModelManager
        : EnumViewModelManager<FireplaceInHouse, FireplaceItemViewModel>
    {
        public FireplaceViewModelManager()
            : base(
            FireplaceInHouse.NotPresent,
            new[]
                {
                    FireplaceInHouse.NotPresent,
                    FireplaceInHouse.Present
                },
            GetTitle)
        {
        }

        private static string GetTitle(FireplaceInHouse value)
        {
            switch (value)
            {
                case FireplaceInHouse.NotPresent:
                    return Resources.SettingsTab_House_FareplaseNotPresent;
                case FireplaceInHouse.Present:
                    return Resources.SettingsTab_House_FareplasePresent;
            }
            // Reached for any FireplaceInHouse value other than NotPresent and Present, such as a
            // number cast to the enum.
            throw new ArgumentOutOfRangeException("value");
        }
    }
}
