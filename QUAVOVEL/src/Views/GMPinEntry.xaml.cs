/*
 * Drives a four-digit PIN field: an Entry holds the typed text, and four labels show "-" or "●" in
 * colours that mark the next cell to fill. The Entry text starts as a single space, so its trimmed
 * length counts digits, and deleting past the last digit empties it. On each text change the
 * trimmed text goes into the bindable PINValue. EntryCleared is raised when the text becomes
 * empty, and EntryComplete when the validator accepts it. The cells are then redrawn.
 * WrongPINEntered paints the cells with the error colour, shakes their container and resets.
 */
namespace QUAVOVEL.Views
{
    using System;

    using QUAVOVEL.Pages.DataValidators;
    using QUAVOVEL.Resources;
    using QUAVOVEL.UI;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /**
     * !!! Use with PIN entry passcode screen.
     **/

    public partial class GMPinEntry : ContentView
    {
        public event EventHandler EntryCleared;

        public event EventHandler EntryComplete;

        public string InitialValue { get; set; }

        /// <summary>
        /// Two-way binding with an empty-string default.
        /// </summary>
        public static readonly BindableProperty PINValueProperty = BindableProperty.Create<GMPinEntry, string> (
                                                                                                e => e.PINEntry.Text,
                                                                                                string.Empty,
                                                                                                BindingMode.TwoWay);

        public string PINValue
        {
            get 
            {
                // Readers always get the value trimmed, or null.
                var raw = (string)GetValue(PINValueProperty);
                if (raw != null)
                {
                    raw = raw.Trim();
                }
                return raw;
            }
            set { this.SetValue(PINValueProperty, value); }
        }

        public Entry PINEntryRaw
        {
            get
            {
                return this.PINEntry;
            }
            set
            {
                this.PINEntry = value;
            }
        }

        #region local_storage

        /// <summary>
        /// These three colours are loaded from app resources in the constructor.
        /// </summary>
        private Color InactiveCellTextColor;

        private Color ActiveCellTextColor;

        private Color ErrorCellTextColor;

        #endregion

        #region ui_logic

        private const string ShakeAnimation = "Shake";

        private const double ShakeOffset = 5;

        private const double ShakeDuration = 0.07 /*sec*/;

        public GMPinEntry()
        {
            InitializeComponent();
            this.IsEnabled = true;

            ActiveCellTextColor = ResourceHelper.GetStaticResource<Color>("AppAccentColor");
            InactiveCellTextColor = ResourceHelper.GetStaticResource<Color>("TextColor");
            ErrorCellTextColor = ResourceHelper.GetStaticResource<Color>("DestructiveBackgroundColor");

            this.Reset(true);
        }

        /// <summary>
        /// Applied once, on parent set or on the first layout, and then cleared. The leading space
        /// keeps the Entry's format: "12" becomes " 12", so two cells fill and the third is active.
        /// </summary>
        private void HandleInitialValue()
        {
            if (InitialValue != null)
            {
                PINEntry.Text = " " + InitialValue.Trim();
                InitialValue = null;
            }
        }

        protected override void OnParentSet()
        {
            base.OnParentSet();
            HandleInitialValue();
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);
            HandleInitialValue();
        }

        public void Focus()
        {
            PINEntry.Focus();
        }

        public void Unfocus()
        {
            PINEntry.Unfocus();
        }

        public bool IsFocused
        {
            get
            {
                return PINEntry.IsFocused;
            }
        }

        private void EntryTextChanged(object sender, TextChangedEventArgs args)
        {
            this.PINValue = (args.NewTextValue ?? string.Empty).Trim();

            // This fires only on a transition from non-empty to empty. After the handlers run,
            // PINValue is set to null.
            if (string.IsNullOrEmpty(args.NewTextValue) && !string.IsNullOrEmpty(args.OldTextValue))
            {
                if (EntryCleared != null)
                {
                    EntryCleared (this, new EventArgs());
                }
                this.PINValue = null;
            }
            else if (!string.IsNullOrEmpty(args.NewTextValue) && GMInputValidator.IsPINCodeValid(args.NewTextValue.Trim()))
            {
                if (EntryComplete != null)
                {
                    EntryComplete (this, new EventArgs());
                }
            }

            this.SetColors();
        }

        public void FocusEntry()
        {
            PINEntry.Focus();
        }

        public void UnfocusEntry()
        {
            PINEntry.Unfocus();
        }

        public bool IsEntryFocused
        {
            get
            {
                return PINEntry.IsFocused;
            }
        }

        private void PINEntryTapped(object sender, EventArgs args)
        {
            PINEntry.Focus();
        }

        private void EntryFocusChanged(object sender, FocusEventArgs args)
        {
            this.SetColors();
        }

        public void WrongPINEntered()
        {
            // The error colour goes to all four cells before the shake starts.
            for (int i = 0; i < 4 ; i++)
            {
                this.ErrorCell(i);
            }

            // If a shake is already running, the method returns here, and Reset is skipped for
            // that call.
            if(this.AnimationIsRunning(GMPinEntry.ShakeAnimation)){
                return;
            }

            var originalX = 0.0;
            this.Animate(
                GMPinEntry.ShakeAnimation,
                v => {
                    // asin(sin(x))·2/π is a triangle wave in [-1,1]. With x = 4πv it completes two
                    // periods over v 0..1, so the offset swings between -5 and 5 twice and ends at
                    // 0.
                    originalX = GMPinEntry.ShakeOffset *(-1) * 2 / Math.PI * Math.Asin ( Math.Sin (2 * Math.PI * v / 0.5 /*ticks*/) );
                    CellContainer.TranslationX = originalX;
                },
                0,
                1,
                16 /*ms*/,
                (uint)(GMPinEntry.ShakeDuration * 1000 * 2)
                /*ms*/,
                Easing.Linear);

            // Runs while the animation plays. It sets the text back to a single space and redraws
            // through SetColors, which assigns active or inactive colours to all four cells.
            Reset (true);
        }
        #endregion

        #region ui_state

        /// <summary>
        /// makeActive focuses the Entry first. Clearing to " " leaves the text non-empty, so it
        /// never raises EntryCleared.
        /// </summary>
        public void Reset(bool clearValue = false, bool makeActive = false)
        {
            if (makeActive)
            {
                FocusEntry();
            }
            if (clearValue)
            {
                PINEntry.Text = " ";
            }
            Label1.Text = "-";
            Label2.Text = "-";
            Label3.Text = "-";
            Label4.Text = "-";
            SetColors();
        }

        #endregion

        /// <summary>
        /// Focus does not affect the result. For example, " 12" trims to length 2: cells 0–1 show
        /// "●" in the inactive colour, cell 2 shows "-" in the active colour, and cell 3 shows "-"
        /// in the inactive colour. With four or more digits, no cell is active.
        /// </summary>
        private void SetColors()
        {
            int cellsToExpand = 0;
            var pin = PINEntry.Text ?? " ";
            pin = pin.Trim();

            cellsToExpand = pin.Length;

            for (int i = 0; i < 4; i++)
            {
                if( i < cellsToExpand ){
                    DeactivateCell(i);
                    ShowEntered(i);
                }
                else if( i == cellsToExpand ){
                    ActivateCell(i);
                    HideEntered(i);
                }else if( i >cellsToExpand )
                {
                    DeactivateCell(i);
                    HideEntered(i);
                }
            }
        }

        /// <summary>
        /// Index 1–3 selects Label2–Label4. Index 0 and any other value select Label1.
        /// </summary>
        private Label GetTargetLabel(int index)
        {
            var curLabel = Label1;
            if (index == 1)
            {
                curLabel = Label2;
            }
            else if (index == 2)
            {
                curLabel = Label3;
            }
            else if (index == 3)
            {
                curLabel = Label4;
            }

            return curLabel;
        }

        /// <summary>
        /// Index 1–3 selects Frame2–Frame4. Index 0 and any other value select Frame1.
        /// </summary>
        private ContentView GetTargetFrame(int index)
        {
            var curFrame = Frame1;
            if (index == 1)
            {
                curFrame = Frame2;
            }
            else if (index == 2)
            {
                curFrame = Frame3;
            }
            else if (index == 3)
            {
                curFrame = Frame4;
            }

            return curFrame;
        }

        private void ShowEntered(int index)
        {
            GetTargetLabel(index).Text = "●";
        }

        private void HideEntered(int index)
        {
            GetTargetLabel(index).Text = "-";
        }

        private void ActivateCell(int index)
        {
            GetTargetLabel(index).TextColor = ActiveCellTextColor;
        }

        private void DeactivateCell(int index)
        {
            GetTargetLabel(index).TextColor = InactiveCellTextColor;
        }

        private void ErrorCell(int index)
        {
            GetTargetLabel(index).TextColor = ErrorCellTextColor;
        }
    }
}
