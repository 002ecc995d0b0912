namespace EltaNia {

    using System;

    public static class resLang {
        public static string[,] message = {
            {
                "Nach Wechsel der Sprache bitte Programm neu starten.",
                "Firmware update tool",
                "Fehler",
                "Information",
                "OK",
                "Das Gerät verfügt über eine aktuelle Firmware",
                "USB-Kabel anschließen und Gerät neu starten",
                "Die aktuelle Firmware-Version ist:",
                "Firmware {0} ist nun installiert",
                "Firmware {0} ist nicht installiert",
                "Installation Firmware",
                "Installieren der Migrationsversion",
                "Installation Firmware",
                "Gerät ausschalten",
                "Gerät einschalten",
                "Update Firmware ist nicht erfolgreich, wiederholen Sie die Update-Firmware?",
                "Dieses Programm führt Sie durch die Installation der Firmware-Version {0}",
                "Ist abgelaufen Gerät Timeout Warte",
                "Gerät anschalten und warten",
                "unbekannt",
                "Gerät ausschalten",
                "Schritt {0} von {1}",
                "USB-Kabel entfernen und Gerät neu starten.\r\nSchließen Sie danach das USB-Kabel an.",
                "Bitte USB-Kabel entfernen und das Gerät neu starten.",
                "Empfang der aktuellen Version...",
                "Version of firmware like X.XX or X.XXX",
                "Enter version of firmware:",
                "Incorrect value"
            },
                {
                "Restart the program after changing the language",
                "Firmware update tool",
                "Error",
                "Information",
                "OK",
                "The device has actual version firmware",
                "Connect USB-cable and restart unit",
                "Current firmware version is:",
                "Firmware {0} is now installed",
                "Firmware {0} is not installed",
                "Installing  version {0}",
                "Installing migration version",
                "Installing patch",
                "Power off unit",
                "Power on unit",
                "Update firmware is not successful, repeat the  update firmware?",
                "This program will guide you through installation on firmware version {0}",
                "Has expired device timeout waiting",
                "Power unit on and wait",
                "unknow",
                "Power unit off",
                "Step {0} of {1} ",
                "Unplug the USB cable and restart the unit.\r\nAfterwards, plug the USB cable.",
                "Before connecting to Welmetix iFlow you must first unplug USB cable and restart unit..",
                "Receiving of current version...",
                "Version of firmware like X.XX or X.XXX",
                "Enter version of firmware:",
                "Value is incorrect"
            }
        };
    }
}
