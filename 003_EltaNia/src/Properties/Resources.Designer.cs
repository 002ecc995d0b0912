namespace EltaNia.Properties {
    
    
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // StronglyTypedResourceBuilder создал этот класс с помощью такого средства, как ResGen
    // с параметром -str. Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром -str, либо перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.Equals(null, resourceMan)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EltaNia.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static global::System.Drawing.Bitmap de {
            get {
                object obj = ResourceManager.GetObject("de", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Bitmap.
        /// </summary>
        public static global::System.Drawing.Bitmap en {
            get {
                object obj = ResourceManager.GetObject("en", resourceCulture);
                return ((global::System.Drawing.Bitmap)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Restart the program after changing the language.
        /// </summary>
        public static string Main_RestartApplicationMessage {
            get {
                return ResourceManager.GetString("Main_RestartApplicationMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Firmware update tool.
        /// </summary>
        public static string Main_title {
            get {
                return ResourceManager.GetString("Main_title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Byte[].
        /// </summary>
        public static byte[] mcu {
            get {
                object obj = ResourceManager.GetObject("mcu", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Byte[].
        /// </summary>
        public static byte[] mcu1 {
            get {
                object obj = ResourceManager.GetObject("mcu1", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованный ресурс типа System.Byte[].
        /// </summary>
        public static byte[] mcu2 {
            get {
                object obj = ResourceManager.GetObject("mcu2", resourceCulture);
                return ((byte[])(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Error.
        /// </summary>
        public static string Meassage_error {
            get {
                return ResourceManager.GetString("Meassage_error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Information.
        /// </summary>
        public static string Meassage_information {
            get {
                return ResourceManager.GetString("Meassage_information", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на OK.
        /// </summary>
        public static string Meassage_ok {
            get {
                return ResourceManager.GetString("Meassage_ok", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на The device has actual version firmware.
        /// </summary>
        public static string Message_actual {
            get {
                return ResourceManager.GetString("Message_actual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Connect USB-cable and restart unit.
        /// </summary>
        public static string Message_conn_usb {
            get {
                return ResourceManager.GetString("Message_conn_usb", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Current firmware version is:.
        /// </summary>
        public static string Message_curr_fw {
            get {
                return ResourceManager.GetString("Message_curr_fw", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Firmware {0} is now installed.
        /// </summary>
        public static string Message_finish {
            get {
                return ResourceManager.GetString("Message_finish", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Firmware {0} is not installed.
        /// </summary>
        public static string Message_finish_error {
            get {
                return ResourceManager.GetString("Message_finish_error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Installing  version {0}.
        /// </summary>
        public static string Message_install_actual {
            get {
                return ResourceManager.GetString("Message_install_actual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Installing migration version.
        /// </summary>
        public static string Message_install_migration {
            get {
                return ResourceManager.GetString("Message_install_migration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Installing patch.
        /// </summary>
        public static string Message_install_patch {
            get {
                return ResourceManager.GetString("Message_install_patch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Power off unit.
        /// </summary>
        public static string Message_poweroff_enter {
            get {
                return ResourceManager.GetString("Message_poweroff_enter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Power on unit.
        /// </summary>
        public static string Message_poweron {
            get {
                return ResourceManager.GetString("Message_poweron", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Update firmware is not successful, repeat the  update firmware?.
        /// </summary>
        public static string Message_repeat {
            get {
                return ResourceManager.GetString("Message_repeat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на This program will guide you through installation on firmware version {0}.
        /// </summary>
        public static string Message_start {
            get {
                return ResourceManager.GetString("Message_start", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Has expired device timeout waiting.
        /// </summary>
        public static string Message_timeout {
            get {
                return ResourceManager.GetString("Message_timeout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Power unit on and wait.
        /// </summary>
        public static string Message_wait {
            get {
                return ResourceManager.GetString("Message_wait", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованный ресурс типа System.Drawing.Icon.
        /// </summary>
        public static System.Drawing.Icon Welmetix {
            get {
                object obj = ResourceManager.GetObject("Welmetix", resourceCulture);
                return ((System.Drawing.Icon)(obj));
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на unknow.
        /// </summary>
        public static string State_unknow {
            get {
                return ResourceManager.GetString("State_unknow", resourceCulture);
            }
        }
    }
}
