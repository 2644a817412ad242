/*
 * A MAUI border control with three entries for card number, expiry and CVC, each mirrored into a
 * two-way bindable property. As text changes, the handlers cap the length and, while typing grows
 * the text, re-insert separators; the card number and expiry properties keep digits only.
 * OnPropertyChanged writes formatted property values back into the entries. The first edit raises
 * Touched once, and completing each entry moves focus from card number to expiry to CVC, then
 * raises Completed.
 */
namespace melvoza.Controls;

public partial class CreditCardView : Border
{
	public EventHandler Completed;
	public EventHandler Touched;
	public static readonly BindableProperty CardNoProperty =
		BindableProperty.Create(nameof(CardNo), typeof(string), typeof(CreditCardView), string.Empty, BindingMode.TwoWay);
	public static readonly BindableProperty ExpProperty =
BindableProperty.Create(nameof(Exp), typeof(string), typeof(CreditCardView), string.Empty, BindingMode.TwoWay);
	public static readonly BindableProperty CvcProperty =
BindableProperty.Create(nameof(Cvc), typeof(string), typeof(CreditCardView), string.Empty, BindingMode.TwoWay);

	/// <summary>
	/// Cleared by FirstTouch, so Touched fires only on the first text change after construction.
	/// </summary>
	private bool Untouched = true;

	public CreditCardView()
	{
		InitializeComponent();
		BackgroundColor = Services.Constants.AppConstants.GetColors().Primary;
	}

	private void FirstTouch()
	{
		if (Untouched)
		{

			Untouched = false;
			Touched?.Invoke(null,null);
		}
	}
	/// <summary>
	/// Keeps the digits 0-9 in order, so "12-3a4" gives "1234"; a null text throws in the loop and
	/// yields an empty string.
	/// </summary>
	private string Numerise(string text)
	{
		try
		{
			string result="";
			foreach (var ch in text)
			{
				if ("0123456789".Contains(ch))
				{
					result = result+ch;
				}
			}
			return result;

		}
		catch
		{
			return "";

		}

	}

	/// <summary>
	/// Puts a dash after every fourth digit for card numbers, or a slash after every second digit
	/// otherwise, never after the last digit. For example, "12345" gives "1234-5" and expiry "1225"
	/// gives "12/25".
	/// </summary>
	private string Format(string text,bool isCardNo)
	{
		try
		{
			if (isCardNo)
			{

				var final = "";
				text = Numerise(text);
				for (int len = 1; len <= text.Length; len++)
				{
					final = final + text[len-1];
					if ( len != 0 && len  % 4 == 0 && len < text.Length)
					{
						final += "-";
					}

				}
				return final;
			}
			else
			{
				var final = "";
				text = Numerise(text);
				for (int len = 1; len <= text.Length; len++)
				{
					final = final + text[len - 1];
					if (len > 0 && len % 2 == 0 && len < text.Length)
					{
						final += "/";
					}

				}
				return final;
			}
		}
		catch
		{
			return "";

		}
	}

	private void CardNoCompleted(object sender, EventArgs e)
	{
		
		ExpEntry.Focus();

    }

	private void ExpCompleted(object sender, EventArgs e)
	{
		CvcEntry.Focus();

	}
	private void CvcCompleted(object sender, EventArgs e)
	{

		Completed?.Invoke(null, null);
	}

	private void CardNoChanged(object sender, TextChangedEventArgs e)
	{
		if (Untouched) FirstTouch();

		// Allows sixteen digits at most; a longer value restores the previous text.
		if (Numerise(e.NewTextValue).Length < 17)
		{
			// Reformats only when the text grew and is not already formatted, so backspacing over
			// a dash is not undone at once. The formatted text re-enters this handler, matches its
			// format and stops.
			if (!string.IsNullOrEmpty(e.NewTextValue) && !string.IsNullOrEmpty(e.OldTextValue) && e.NewTextValue != Format(e.NewTextValue, true) && e.OldTextValue.Length < e.NewTextValue.Length)
			{
                CardNoEntry.Text = Format(e.NewTextValue, true);

			}
			if (CardNo != Numerise(e.NewTextValue))
			{
				CardNo = Numerise(e.NewTextValue);
			}
		}
		else
		{
			CardNoEntry.Text = e.OldTextValue;
		}

	}
	private void ExpChanged(object sender, TextChangedEventArgs e)
	{
		if (Untouched) FirstTouch();

		// Allows four expiry digits at most; a longer value restores the previous text.
		if (Numerise(e.NewTextValue).Length < 5)
		{
			if (!string.IsNullOrEmpty(e.NewTextValue) && !string.IsNullOrEmpty(e.OldTextValue) && e.NewTextValue != Format(e.NewTextValue, false) && e.OldTextValue.Length < e.NewTextValue.Length)
			{
				ExpEntry.Text = Format(e.NewTextValue, false);

			}
			if (Exp != Numerise(e.NewTextValue))
			{
				Exp = Numerise(e.NewTextValue);
			}
		}
		else
		{
            ExpEntry.Text = e.OldTextValue;
        }

	}

	private void CvcChanged(object sender, TextChangedEventArgs e)
	{
        if (Untouched) FirstTouch();

        // Checks the raw length rather than the digit count, and stores the text without stripping
        // it.
        if (e.NewTextValue.Length < 5)
		{
			
			if (Cvc != e.NewTextValue)
			{
				Cvc = e.NewTextValue;
			}
		}
		else
		{
            CvcEntry.Text = e.OldTextValue;
        }

	}

	 protected override void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
	{
		base.OnPropertyChanged(propertyName);
		if (propertyName == CardNoProperty.PropertyName)
		{
			// Writes only when the shown text differs from the formatted digits, so an already
			// formatted entry is left alone.
			if (CardNoEntry.Text != Format(CardNo,true))
			{
				CardNoEntry.Text = Format(CardNo,true);

			}
		}
		else if (propertyName == ExpProperty.PropertyName)
		{
			if(ExpEntry.Text != Format(Exp,false))
			{
				ExpEntry.Text = Format(Exp,false);

			}

		}else if(propertyName == CvcProperty.PropertyName)
		{
			CvcEntry.Text = Cvc;
		}
	}

	public string CardNo
	{
		get => (string)GetValue(CardNoProperty);
		set => SetValue(CardNoProperty, value);
	}
    public string Exp
    {
        get => (string)GetValue(ExpProperty);
        set => SetValue(ExpProperty, value);
    }
    public string Cvc
    {
        get => (string)GetValue(CvcProperty);
        set => SetValue(CvcProperty, value);
    }
}
