// Stand-in for FormsPinView.Core's PinView: a digit entry that, once PinLength digits are typed, asks
// Validator, raises Success or Error and clears itself.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace FormsPinView.Core
{
    public class PinView : ContentView
    {
        public static readonly BindableProperty ValidatorProperty =
            BindableProperty.Create(nameof(Validator), typeof(Func<IList<char>, bool>), typeof(PinView));

        readonly Entry entry = new Entry { Keyboard = Keyboard.Numeric, IsPassword = true };

        public PinView()
        {
            Content = entry;
            entry.TextChanged += Entry_TextChanged;
        }

        public int PinLength { get; set; } = 4;

        public Func<IList<char>, bool> Validator
        {
            get => (Func<IList<char>, bool>)GetValue(ValidatorProperty);
            set => SetValue(ValidatorProperty, value);
        }

        public event EventHandler Success;
        public event EventHandler Error;

        void Entry_TextChanged(object sender, TextChangedEventArgs e)
        {
            var digits = (e.NewTextValue ?? "").Where(char.IsDigit).ToList();
            if (digits.Count < PinLength)
            {
                return;
            }
            var valid = Validator != null && Validator(digits.Take(PinLength).ToList());
            entry.Text = "";
            (valid ? Success : Error)?.Invoke(this, EventArgs.Empty);
        }
    }
}
