/*
 * Holds one fan step as four byte-sized settings packed into a 32-bit parameter: the enable flag
 * in the top byte, then duty cycle, auto setback, and speed ratio in the lowest byte. UpdateValue
 * unpacks a raw value into the properties, and GetParamData packs them back into RtdbDataConverter
 * raw data. Each of the four setters raises a property notification, then Changed with this
 * instance.
 */
using System;
using System.ComponentModel;
using System.Windows;
using Valbetra.Uvc.Rtdb;
using Valbetra.Uvc.Rtdb.Models;

namespace Valbetra.Uvc.Configurator.ViewModels
{
	public class FanStepViewModel : ViewModelLocal
	{


        /// <summary>
        /// Because each assignment fires Changed, one call raises it four times, ending with
        /// IsEnabled. For example, 0x01326405 gives SpeedRatio 5, AutoSetback 100, DutyCycle 50 and
        /// IsEnabled true.
        /// </summary>
        public void UpdateValue(uint paramVal)
        {
            var enabledByte = (paramVal >> 24) & 0xFF;
            var dutyCycleByte = (paramVal >> 16) & 0xFF;
            var autoSetbackByte = (paramVal >> 8) & 0xFF;
            var speedRatioByte = paramVal & 0xFF;

            SpeedRatio = (byte)speedRatioByte;
            AutoSetback = (byte)autoSetbackByte;
            DutyCycle = (byte)dutyCycleByte;
            // Any nonzero top byte counts as enabled, so GetParamData writes it back as 1.
            IsEnabled = (enabledByte > 0);
        }

      public RawData GetParamData()
      {
          // Each byte is widened to int and shifted into its own lane, so no lanes overlap.
          int val = 0;
          val |= (SpeedRatio);
          val |= (AutoSetback << 8);
          val |= (DutyCycle << 16);
          val |= ((IsEnabled ? 1 : 0) << 24);

          return RtdbDataConverter.ToRaw(val);
      }

        //Flag Editor Visible
        private bool isVisible = false;

        public FanStepViewModel(ParameterNames parName, string stepName)
        {
            this.pn = parName;
            this.name = stepName;
        }

        public bool IsVisible
        {
            get { return isVisible; }
            set
            {
                isVisible = value;
                RaisePropertyChanged("IsVisible");
            }
        }
        
        public string Name
        {
            get { return this.name; }
        }

        public ParameterNames ParamName
        {
            get { return this.pn; }
        }

        public byte SpeedRatio
		{
			get { return speedRatio; }
			set 
			{
		        speedRatio = value;
                RaisePropertyChanged("SpeedRatio");   
                OnChanged();
			}
		}


        public byte AutoSetback
		{
			get { return autoSetback; }
			set 
			{
		        autoSetback = value;
                RaisePropertyChanged("AutoSetback");  
                OnChanged();
			}
		}

        public byte DutyCycle
        {
            get { return dutyCycle; }
            set
            {
                dutyCycle = value;
                RaisePropertyChanged("DutyCycle");
                OnChanged();
            }
        }

        public bool IsEnabled
		{
			get { return enable; }
			set 
			{
		        enable= value;
                RaisePropertyChanged("IsEnabled");              
                OnChanged();
			}
		}

        /// <summary>
        /// Unlike the packed settings, setting IsEditable raises no notification and no Changed
        /// event.
        /// </summary>
        private bool isEditable;

        public bool IsEditable
        {
            get { return isEditable; }
            set { isEditable = value; }
        }        

        private byte speedRatio;
        private byte autoSetback;
        private byte dutyCycle;
        private bool enable;
        private readonly string name;
        private readonly ParameterNames pn;
        
        public event Action<FanStepViewModel> Changed;

        private void OnChanged()
        {
            // The local copy keeps a handler that unsubscribes after the null check from making
            // the call fail.
            var copy = Changed;
            if (copy != null)
                copy(this);
        }

     
      

       
    }
}
