/*
 * Modal page that lets the user choose an interface language from a fixed list. Selecting a row
 * only records it. The OK button applies the chosen culture to the resource strings and saves its
 * code under the "LANG" preference. It then raises OnLngChanged, but only when that code differs
 * from the one passed to the constructor, and closes the page. Cancel resets the resource culture
 * to that earlier code and closes the page.
 */
using Fertilizer_mixer.Models;
using Fertilizer_mixer.Resources;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Fertilizer_mixer
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LangSelectPage : ContentPage
	{
		public ObservableCollection<Language> Languages { get; }

		/// <summary>
		/// The row most recently selected in the list. It stays null until a row is picked, and
		/// then OK only closes the page.
		/// </summary>
		Models.Language lang;
		string PreviousLang;

		public event EventHandler<LangEventArgs> OnLngChanged;

		public LangSelectPage(string prvLang)
		{
			PreviousLang = prvLang;

			InitializeComponent();

			Languages = new ObservableCollection<Language>()
			{
				new Language() { DisplayName = "English", ShortName = "en" },
				new Language() { DisplayName = "français", ShortName = "fr" },
				new Language() { DisplayName = "简体中文", ShortName="zh" },
				new Language() { DisplayName = "대한민국", ShortName = "ko" },
				new Language() { DisplayName = "Indonesian", ShortName = "id" },
				new Language() { DisplayName = "日本語", ShortName="ja" },
				new Language() { DisplayName = "ប្រទេសកម្ពុជា", ShortName="km" },
				new Language() { DisplayName = "ລາວ", ShortName="lo" },
				new Language() { DisplayName = "Malay", ShortName="ms" },
				new Language() { DisplayName = "မြန်မာ", ShortName="my" },
				new Language() { DisplayName = "हिन्दी", ShortName="hi" },
				new Language() { DisplayName = "Polish", ShortName="pl" },
				new Language() { DisplayName = "Россия", ShortName="ru" },
				new Language() { DisplayName = "Português", ShortName="pt" },
				new Language() { DisplayName = "Espagnol", ShortName="es" },
				new Language() { DisplayName = "Tiếng Việt", ShortName="vi" },
				new Language() { DisplayName = "ไทย", ShortName = "th" },
            };

			LangSelect.ItemsSource = Languages;
		}


		private void LangSelect_ItemSelected(object sender, SelectedItemChangedEventArgs e)
		{
			lang = (Models.Language)LangSelect.SelectedItem;
		}

		private void cancelBtn_Clicked(object sender, EventArgs e)
		{
			AppResources.Culture = new CultureInfo(PreviousLang);
			Navigation.PopModalAsync();
		}

		private void okBtn_Clicked(object sender, EventArgs e)
		{
			if(lang != null)
			{
				// The code must be a culture name that CultureInfo accepts; otherwise an exception
				// is thrown here, before the preference is saved.
				AppResources.Culture = new CultureInfo(lang.ShortName);
				Preferences.Set("LANG", lang.ShortName);


				// Choosing the language already in use saves the preference again but skips the
				// event. For example, an earlier "en" and a new choice of "en" raise nothing.
				if(lang.ShortName != PreviousLang)
                {
					OnLngChanged.Invoke(this, new LangEventArgs(lang.ShortName));
				}
			}
			Navigation.PopModalAsync();
		}

    }
}
