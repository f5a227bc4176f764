/*
 * Wraps the Windows Input Method Manager (imm32.dll) for one WPF visual. On construction, IMMProxy
 * finds the visual's window, takes its input context, caches the current conversion mode and hooks
 * the window procedure; Release removes the hook and releases the context. The query methods
 * re-read the conversion and sentence modes into the cached fields, and the setters change flag
 * bits in those fields and write them back. The hook tracks whether a candidate window is open and
 * raises IMMChangeEvent with an IMMEventArgs when the conversion mode changes.
 */
using System.Diagnostics.CodeAnalysis;

namespace dalnetix.IO
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Windows;
    using System.Windows.Interop;
    using System.Windows.Media;

    class IMMProxy
    {
        #region Constants and Fields

        /// <summary>
        /// Bit flags combined in the conversion mode; ALPHANUMERIC is 0, so it has no bit of its
        /// own.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible")]
        internal const int IME_CMODE_ALPHANUMERIC = 0,
            IME_CMODE_NATIVE = 1,
            IME_CMODE_FULLSHAPE = 8,
            IME_CMODE_ROMAN = 16,
            IME_CMODE_CHARCODE = 32,
            IME_CMODE_SOFTKBD = 128,
            IME_CMODE_NOCONVERSION = 256,
            IME_CMODE_EUDC = 512,
            IME_CMODE_SYMBOL = 1024,
            IME_CMODE_FIXED = 2048;

        /// <summary>
        /// Sentence mode values; only AUTOMATIC is used, as the mode the setters write back.
        /// </summary>
        [SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible")]
        internal const int IME_SMODE_NONE = 0,
            IME_SMODE_PLAURALCLAUSE = 1,
            IME_SMODE_SINGLECONVERT = 2,
            IME_SMODE_AUTOMATIC = 4,
            IME_SMODE_PHRASEPREDICT = 8;

        [SuppressMessage("Microsoft.Usage", "CA2211:NonConstantFieldsShouldNotBeVisible")]
        internal const int IME_CHOTKEY_SHAPE_TOGGLE = 17,
            IME_CHOTKEY_SYMBOL_TOGGLE = 18,
            IME_CHOTKEY_IME_NONIME_TOGGLE = 16;

        /// <summary>
        /// Backing delegate for IMMChangeEvent, read by Notify.
        /// </summary>
        private EventHandler<IMMEventArgs> _stateChanged;

        private Visual _target;

        private HwndSource _targetHWndSource;

        /// <summary>
        /// Input context from ImmGetContext; stays IntPtr.Zero if Initialize fails before that
        /// call.
        /// </summary>
        private IntPtr immContext = IntPtr.Zero;

        private IntPtr _targetHWnd;

        /// <summary>
        /// Cached mode fields passed by reference to ImmGetConversionStatus, so every query
        /// overwrites them. conversion is -1 when the read in Initialize fails, and the setters
        /// then do nothing until a later query succeeds.
        /// </summary>
        private int conversion = 0;

        private int sentence = 0;

        #endregion

        /// <summary>
        /// Lock-free add and remove: each retries CompareExchange until the field still holds the
        /// value the new delegate was combined from, so handlers added from several threads are not
        /// lost.
        /// </summary>
        internal event EventHandler<IMMEventArgs> IMMChangeEvent
        {
            add
            {
                EventHandler<IMMEventArgs> expected;
                EventHandler<IMMEventArgs> current = _stateChanged;

                do
                {
                    expected = current;

                    EventHandler<IMMEventArgs> changed = (EventHandler<IMMEventArgs>)Delegate.Combine(
                        expected,
                        value);
                    current = System.Threading.Interlocked.CompareExchange(ref _stateChanged, changed, expected);
                }
                while (current != expected);
            }
            remove
            {
                EventHandler<IMMEventArgs> expected;
                EventHandler<IMMEventArgs> current = this._stateChanged;

                do
                {
                    expected = current;

                    EventHandler<IMMEventArgs> changed =
                        (EventHandler<IMMEventArgs>)Delegate.Remove(expected, value);
                    current = System.Threading.Interlocked.CompareExchange(ref _stateChanged, changed, expected);
                }
                while (current != expected);
            }
        }

        /// <summary>
        /// If the visual is not yet connected to a window, Initialize logs the failure and the
        /// proxy has no handles.
        /// </summary>
        internal IMMProxy(Visual target)
        {
            this._target = target;
            this.Initialize();
        }

        public bool IsCandidateOpen { get; private set; }

        /// <summary>
        /// Always true, so HasHandles depends only on the window handle.
        /// </summary>
        private bool HasImmHandle
        {
            get
            {
                return true;
            }
        }

        private bool HasHandles
        {
            get
            {
                return this.HasImmHandle && this._targetHWnd != IntPtr.Zero;
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods",
            MessageId = "System.GC.KeepAlive")]
        private void Initialize()
        {
            if (this._target != null)
            {
                try
                {
                    // The cast requires an HwndSource; any failure in this block is logged and
                    // keeps the fields set before it.
                    this._targetHWndSource = (HwndSource)PresentationSource.FromVisual(this._target);

                    this._targetHWnd = this._targetHWndSource.Handle;

                    this.immContext = ImmGetContext(_targetHWnd);

                    // A failed read yields -1, which disables SetShapeStatus and
                    // SetConversionStatus.
                    conversion = GetConversionStatus();

                    // Overrides the sentence mode just read; the setters write back whatever
                    // sentence holds, which is AUTOMATIC until a query refreshes it.
                    sentence = IME_SMODE_AUTOMATIC;

                    // The hook is added last, so a failure above leaves no hook to remove.
                    this._targetHWndSource.AddHook(this.WndProc);
                }
                catch (Exception ex)
                {
                    CLog.logError(this.GetType().FullName, ex);
                }
            }
        }

        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods",
            MessageId = "System.GC.KeepAlive")]
        internal void Release()
        {
            // Skipped when Initialize never got a window handle.
            if (this.HasHandles)
            {
                try
                {
                    this._targetHWndSource.RemoveHook(this.WndProc);
                    ImmReleaseContext(_targetHWnd, immContext);
                }
                catch (Exception ex)
                {
                    CLog.logError(this.GetType().FullName, ex);
                }
            }
        }

        /// <summary>
        /// Also refreshes the cached conversion and sentence fields used by the setters; returns
        /// false when the read fails.
        /// </summary>
        public bool IsConversionActive()
        {
            bool isOk = ImmGetConversionStatus(immContext, ref conversion, ref sentence);

            if (!isOk)
            {
                return false;
            }

            return ((conversion & IME_CMODE_NATIVE) > 0);
        }

        public bool IsFullShape()
        {
            bool isOk = ImmGetConversionStatus(immContext, ref conversion, ref sentence);

            if (!isOk)
            {
                return false;
            }

            return ((conversion & IME_CMODE_FULLSHAPE) > 0);
        }

        public int GetConversionStatus()
        {
            bool isOk = ImmGetConversionStatus(immContext, ref conversion, ref sentence);

            if (!isOk)
            {
                return -1;
            }

            return conversion;
        }

        /// <summary>
        /// Changes only the FULLSHAPE bit of the cached mode and writes it back with the cached
        /// sentence mode; for example, 1 becomes 9 when enabling.
        /// </summary>
        public void SetShapeStatus(bool enable)
        {
            if (conversion >= 0)
            {
                if (enable)
                    conversion |= IME_CMODE_FULLSHAPE;
                else
                    conversion &= ~IME_CMODE_FULLSHAPE;

                ImmSetConversionStatus(immContext, conversion, sentence);
            }
        }

        /// <summary>
        /// Enabling sets NATIVE and SYMBOL, so 8 becomes 1033; disabling clears both, taking 1033
        /// back to 8. Because ALPHANUMERIC is 0, the steps on it leave the bits unchanged.
        /// </summary>
        public void SetConversionStatus(bool enable)
        {
            if (conversion >= 0)
            {
                if (enable)
                {
                    conversion &= ~IME_CMODE_ALPHANUMERIC;
                    conversion |= IME_CMODE_NATIVE | IME_CMODE_SYMBOL;
                }
                else
                {
                    conversion &= ~(IME_CMODE_NATIVE | IME_CMODE_SYMBOL);
                    conversion = (conversion | IME_CMODE_ALPHANUMERIC);
                }

                ImmSetConversionStatus(immContext, conversion, sentence);
            }
        }

        /// <summary>
        /// The context from ImmGetContext is paired with ImmReleaseContext in Release.
        /// </summary>
        [DllImport("imm32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr ImmGetContext(IntPtr hWnd);

        [DllImport("imm32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr ImmReleaseContext(IntPtr hWnd, IntPtr hIMC);

        [DllImport("imm32.dll", CharSet = CharSet.Auto)]
        public static extern bool ImmGetConversionStatus(IntPtr hIMC, ref int conversion, ref int sentence);

        [DllImport("imm32.dll", CharSet = CharSet.Auto)]
        public static extern bool ImmSetConversionStatus(IntPtr hIMC, int conversion, int sentence);

        [DllImport("imm32.dll", CharSet = CharSet.Auto)]
        public static extern int ImmSimulateHotKey(IntPtr hWnd, int lngHotkey);

        [SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity")]
        [SuppressMessage("Microsoft.Reliability", "CA2001:AvoidCallingProblematicMethods",
            MessageId = "System.GC.KeepAlive")]
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            IntPtr result = IntPtr.Zero;
            int state;

            switch (msg)
            {
                case WM_IME_NOTIFY:
                    {
                        // For this message, wParam carries the IMN command code.
                        state = wParam.ToInt32();
                        switch (state)
                        {
                            case IMN_SETCONVERSIONMODE:
                                {
                                    this.Notify(new IMMEventArgs(state));
                                    break;
                                }
                            case IMN_OPENCANDIDATE:
                                {
                                    // IsCandidateOpen reflects only notifications seen after the
                                    // hook was added.
                                    IsCandidateOpen = true;
                                    break;
                                }
                            case IMN_CLOSECANDIDATE:
                                {
                                    IsCandidateOpen = false;
                                    break;
                                }
                        }

                        break;
                    }
            }

            return result;
        }

        internal const int WM_IME_NOTIFY = 0x0282;
        internal const int IMN_CLOSECANDIDATE = 4;
        internal const int IMN_OPENCANDIDATE = 5;
        internal const int IMN_SETCONVERSIONMODE = 6;
        internal const int IMN_SETSENTENCEMODE = 7;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [SuppressMessage("Microsoft.Design", "CA1030:UseEventsWhereAppropriate")]
        private void Notify(IMMEventArgs args)
        {
            if (this._stateChanged != null)
            {
                this._stateChanged(this, args);
            }
        }
    }

    /// <summary>
    /// State holds the IMN code from WM_IME_NOTIFY; WndProc passes IMN_SETCONVERSIONMODE.
    /// </summary>
    public sealed class IMMEventArgs : EventArgs
    {
        public IMMEventArgs(int state)
        {
            this.State = state;
        }

        public int State { get; private set; }
    }
}
