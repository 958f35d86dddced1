/*
 * Runs a caller's step callback in a loop while showing each step on a progress bar and a state
 * label, with a Stop button that can end the loop. Run shows the window without blocking and calls
 * the callback for each number from the bar's minimum to one below its maximum. After each call it
 * pumps window messages, so a Stop click can reach the shared stop flag that the loop checks
 * before every step.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace EvtaDor.DialogsSimple
{
    /// <summary>
    /// Interaction logic for DlgProgressActivity.xaml
    /// </summary>
    public partial class DlgProgressActivity : Window
    {
        public DlgProgressActivity()
        {
            InitializeComponent();
        }


        bool stopSignal = false;

        /// <summary>
        /// Hides Window.Title with a set-only version that shows "---" for a null, empty or
        /// whitespace-only title.
        /// </summary>
        public string Title
        {
            set
            {
                if (!string.IsNullOrWhiteSpace(value))
                {
                    base.Title = value;
                }
                else
                {
                    base.Title = "---";
                }
            }
        }


        public uint ProgressStateMin
        {
            get { return (uint)this.pbState.Minimum; }
            set { pbState.Minimum = value; }
        }

        public uint ProgressStateMax
        {
            get { return (uint)this.pbState.Maximum; }
            set { pbState.Maximum = value; }
        }

        /// <summary>
        /// Values above the maximum are cut to it, and UpdateLayout applies the new value at once
        /// while Run's loop keeps the thread busy.
        /// </summary>
        public uint ProgressStateAktual
        {
            set
            {
                if (value > pbState.Maximum)
                    value = (uint)pbState.Maximum;
                this.pbState.Value = value;
                this.pbState.UpdateLayout();
            }
        }

        public string LabelName
        {
            set
            {
                this.lActionName.Content = value;
            }
        }

        public string LabelState
        {
            set
            {
                this.lActionState.Content = value;
            }
        }

        public string LabelTime
        {
            set
            {
                this.lActionTime.Content =value;
            }
        }

        public bool StopEnable
        {
            set
            {
                this.bStop.IsEnabled = value;
            }
        }


        public bool StopSignal 
        { 
            get
            {
                return stopSignal;
            }
            set
            {
                stopSignal = value;
            }
        }

        void OnStopClick(object sender, RoutedEventArgs e)
        {
            this.stopSignal = true;
        }


        public enum EnumRangeType
        {
            Percent,
            Numbers
        }

        public EnumRangeType RangeType
        {
            get; set;
        }


        public enum EnumResult
        {
            InvalidParam,
            OK,
            Stop,
            Error
        }


        public enum EnumContinue
        {
            None,
            Next,
            Finish
        }


        public delegate EnumContinue DelegateNext(uint number);



        /// <summary>
        /// With no callback it returns InvalidParam without showing the window. Otherwise the
        /// finally block closes the window on every exit, and a closed window cannot be shown
        /// again, so each instance gives one run.
        /// </summary>
        public EnumResult Run(DelegateNext delegateNext)
        {
            if (delegateNext == null)
            {
                return EnumResult.InvalidParam;
            }

            this.Show();
            // Cleared after showing, so a stop set beforehand does not carry over into this run.
            stopSignal = false;

            try
            {

                for (uint i = this.ProgressStateMin; i < this.ProgressStateMax; ++i)
                {
                    if (stopSignal) return EnumResult.Stop;

                    // A Finish answer ends the run with the Stop result, and the bar is not moved
                    // for that number.
                    if (delegateNext(i) == EnumContinue.Finish) return EnumResult.Stop;

                    // Without pumping messages here, the Stop click would not be handled until the
                    // loop had ended.
                    System.Windows.Forms.Application.DoEvents();

                    switch (RangeType)
                    {
                        case EnumRangeType.Percent:
                            {
                                // Example: minimum 0, maximum 200 and i = 50 give 100 × 50 / 200 =
                                // 25, shown as "25 %"; the last step, i = 199, shows "99 %".
                                this.LabelState=((int)(100.0 * i / ProgressStateMax)).ToString() + " %";
                                break;
                            }

                        case EnumRangeType.Numbers:
                            {
                                // With the same numbers this shows "50 z 200".
                                this.LabelState=i.ToString() + " z " + ProgressStateMax.ToString();
                                break;
                            }
                    }



                    this.ProgressStateAktual = i;
                }


                return EnumResult.OK;
            }
            catch
            {
                // An exception from the callback or from the display update ends the run with
                // Error instead of propagating.
                return EnumResult.Error;
            }
            finally
            {
                this.Close();
            }
        }
    }
}
