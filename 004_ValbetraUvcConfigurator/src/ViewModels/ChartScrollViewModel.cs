/*
 * Tracks a scroll position over a chart split into parts of PartSize items and reports it through
 * two events. Slide fires as soon as Value changes. Scrolled is delayed by a one-second
 * DispatcherTimer that each change restarts, so it fires once the value has stayed put for a
 * second. Update recomputes the range from a data length and raises both events at once.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Threading;

namespace Valbetra.Uvc.Configurator.ViewModels
{
  public class ChartScrollViewModel: ViewModelLocal
  {
    public const int PartSize = 20;

    #region Properties

    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Performance and convenience reasons.")]
    private readonly int minimum;

    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Performance and convenience reasons.")]
    private int maximum;

    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Performance and convenience reasons.")]
    private int value;

    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Performance and convenience reasons.")]
    private readonly DispatcherTimer timer;

    [SuppressMessage("Microsoft.Design", "CA1051:DoNotDeclareVisibleInstanceFields", Justification = "Performance and convenience reasons.")]
    private readonly double scale;
    #endregion //Properties

    public ChartScrollViewModel()
    {
      minimum = 0;
      maximum = 0;
      value = 0;
      scale = 0.9;
      // The timer is created enabled, so the first tick raises Scrolled about a second after
      // construction.
      timer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 0, 1), IsEnabled = true};
      timer.Tick += TimerTick;

    }

    private void TimerTick(object sender, EventArgs e)
    {
      // Stopping makes each tick fire once; the timer runs again only when Value changes.
      timer.Stop();
      RaiseScrolled();
    }

    #region Public interface

    public int Minimum
    {
      get { return minimum; }
    }

    public int Maximum
    {
      get { return maximum; }
    }

    public int Value
    {
      get { return value; }
      set 
      {
        if (this.value!=value)
        {
          this.value = value;
          // Restarting the timer resets the one-second countdown, so rapid changes keep postponing
          // Scrolled.
          timer.IsEnabled = false;
          timer.Stop();
          timer.IsEnabled = true;
          timer.Start();
          RaiseSlide();
        }
      }
    }

    public double ScrollScale
    {
      get { return scale; }
    }

    public void Update(int length)
    {
      // Maximum is the index of the last part: length 45 gives 2, length 40 gives 2 and then 1
      // because its last part is full, and length 0 gives -1, which is clamped to 0.
      int m = length/PartSize;
      if (length%PartSize == 0) m--;
      if (m < 0) m = 0;
      maximum = m;
      if (value > maximum) value = maximum;
      // A value one below the new maximum snaps to it; for example, maximum 2 with value 1 becomes
      // 2.
      if (value == maximum - 1) value = maximum;
      if (value < minimum) value = minimum;
      RaisePropertyChanged("Maximum");
      RaisePropertyChanged("Value");
      // Value is set on the field here, which skips the setter's timer, so both events are raised
      // directly.
      RaiseScrolled();
      RaiseSlide();
    }

    #endregion //Public interface

    #region Events

    public event Action<int> Scrolled;
    public event Action<int> Slide;

    void RaiseSlide()
    {
      Action<int> slide = Slide;
      if (slide != null)
      {
        slide(value);
      }
    }

    void RaiseScrolled()
    {
      Action<int> scrolled = Scrolled;
      if (scrolled != null)
      {
        scrolled(value);
      }
    }

    #endregion //Events
    
  }

  
}
