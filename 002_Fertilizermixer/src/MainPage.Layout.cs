/*
 * Builds the page's whole view tree in code: a seven-row grid holding a scrolling top menu with up
 * and down buttons, a slot name label, the fertilizer list, a filler and total amount bar, and a
 * web view output beside a column of side buttons. Each button's Clicked event is wired here, and
 * both numeric entries start disabled.
 */
using Forms9Patch;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Button = Xamarin.Forms.Button;
using Color = Xamarin.Forms.Color;
using Entry = Xamarin.Forms.Entry;
using Frame = Xamarin.Forms.Frame;
using Grid = Xamarin.Forms.Grid;
using Image = Xamarin.Forms.Image;
using Label = Xamarin.Forms.Label;
using ScrollView = Xamarin.Forms.ScrollView;
using StackLayout = Xamarin.Forms.StackLayout;
namespace Fertilizer_mixer
{
    public partial class MainPage : ContentPage
    {
		private Grid mainFrame;
		/// <summary>
		/// Kept as a field so the list row, 180 high at start, stays reachable as row 2 of
		/// mainFrame.
		/// </summary>
		private RowDefinition FlistArea;
		/// <summary>
		/// Row 3 of mainFrame, which gets no child here.
		/// </summary>
		private RowDefinition findFertBarGrid;
		private Image leftArrow;
		private ScrollView topbarScroll;
		private Button m1Btn;
		private Button m2Btn;
		private Button m3Btn;
		private Button clearAllBtn;
		private Button openBtn;
		private Button saveBtn;
		private Button findHideBtn;
		private Button langBtn;
		private Button aboutBtn;
		private Image rightArrow;
		private Button upBtn;
		private Button downBtn;
		private Label slotNameLb;
		private ScrollView scrollView;
		private StackLayout listContainer;
		private Grid midbar;
		private Label fillerLb;
		private Label totalAmountLb;
		private Image fillerImg;
		private Entry fillerTxt;
		private Image totalAmountImg;
		private Entry netTxt;
		private Button fertUnitBtn;
		private WebView outputView;
		/// <summary>
		/// Overlay sharing outputView's grid cell; starts hidden with ai stopped.
		/// </summary>
		private StackLayout aiLayout;
		private ActivityIndicator ai;
		private Button OneKBtn;
		private Button toPDFBtn;
		private Button toImgBtn;
		private Button helpBtn;
		private Button leafBtn;

		private void InitializeComponent()
		{
			FlistArea = new RowDefinition { Height = new GridLength(180) };
			findFertBarGrid = new RowDefinition { Height = new GridLength(49) };

			mainFrame = new Grid { Padding = new Thickness(0), RowSpacing = 1, ColumnSpacing = 1 };
			mainFrame.RowDefinitions.Add(new RowDefinition { Height = new GridLength(35) });
			mainFrame.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
			mainFrame.RowDefinitions.Add(FlistArea);
			mainFrame.RowDefinitions.Add(findFertBarGrid);
			mainFrame.RowDefinitions.Add(new RowDefinition { Height = new GridLength(55) });
			mainFrame.RowDefinitions.Add(new RowDefinition { Height = new GridLength(180, GridUnitType.Star) });
			mainFrame.RowDefinitions.Add(new RowDefinition { Height = new GridLength(60) });

			// Top bar: scrollable menu and slot navigation
			var topBar = new Grid { ColumnSpacing = 1, Padding = new Thickness(1), BackgroundColor = Color.SteelBlue };
			topBar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			topBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });
			topBar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });

			var menuArea = new Grid { ColumnSpacing = 0 };
			menuArea.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(11) });
			menuArea.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			menuArea.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(11) });

			leftArrow = new Image { Source = "arrowLeft_35.png", IsVisible = false, Margin = new Thickness(0, 4, 0, 4) };
			menuArea.Children.Add(leftArrow, 0, 0);

			topbarScroll = new ScrollView { Orientation = ScrollOrientation.Horizontal, HorizontalScrollBarVisibility = ScrollBarVisibility.Always };
			topbarScroll.Scrolled += topbarScroll_Scrolled;

			var menuBrush = new LinearGradientBrush { StartPoint = new Point(0, 0), EndPoint = new Point(1, 0) };
			menuBrush.GradientStops.Add(new GradientStop(Color.PowderBlue, 0.1f));
			menuBrush.GradientStops.Add(new GradientStop(Color.SteelBlue, 1f));
			var menuFrame = new Frame { Padding = new Thickness(0), Margin = new Thickness(0), Background = menuBrush };

			var menuGrid = new Grid { Padding = new Thickness(0), ColumnSpacing = 2 };
			foreach (double width in new double[] { 45, 45, 45, 45, 10, 45, 45, 20, 45, 45, 45 })
				menuGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(width) });

			m1Btn = new Button { ImageSource = "set1_25.png", BackgroundColor = Color.Transparent, Padding = new Thickness(0), HorizontalOptions = LayoutOptions.Center };
			m1Btn.Clicked += m1Btn_Clicked;
			menuGrid.Children.Add(m1Btn, 0, 0);

			m2Btn = new Button { ImageSource = "set2_25.png", BackgroundColor = Color.Transparent, Padding = new Thickness(0), HorizontalOptions = LayoutOptions.Center };
			m2Btn.Clicked += m2Btn_Clicked;
			menuGrid.Children.Add(m2Btn, 1, 0);

			m3Btn = new Button { ImageSource = "set3_25.png", BackgroundColor = Color.Transparent, Padding = new Thickness(0), HorizontalOptions = LayoutOptions.Center };
			m3Btn.Clicked += m3Btn_Clicked;
			menuGrid.Children.Add(m3Btn, 2, 0);

			clearAllBtn = new Button { ImageSource = "clear1_25.png", BackgroundColor = Color.Transparent, Padding = new Thickness(0), HorizontalOptions = LayoutOptions.Center };
			clearAllBtn.Clicked += clearAllBtn_Clicked;
			menuGrid.Children.Add(clearAllBtn, 3, 0);

			openBtn = new Button { ImageSource = "open1_25.png", BackgroundColor = Color.Transparent, Padding = new Thickness(0), HorizontalOptions = LayoutOptions.Center };
			openBtn.Clicked += openBtn_Clicked;
			menuGrid.Children.Add(openBtn, 5, 0);

			saveBtn = new Button { ImageSource = "save1_25.png", BackgroundColor = Color.Transparent, Padding = new Thickness(0), HorizontalOptions = LayoutOptions.Center };
			saveBtn.Clicked += saveBtn_Clicked;
			menuGrid.Children.Add(saveBtn, 6, 0);

			findHideBtn = new Button { ImageSource = "find_eye_25.png", BackgroundColor = Color.Transparent, Padding = new Thickness(0), HorizontalOptions = LayoutOptions.Center };
			findHideBtn.Clicked += findHideBtn_Clicked;
			menuGrid.Children.Add(findHideBtn, 8, 0);

			langBtn = new Button { ImageSource = "lang_25.png", BackgroundColor = Color.Transparent, Padding = new Thickness(0), HorizontalOptions = LayoutOptions.Center };
			langBtn.Clicked += langBtn_Clicked;
			menuGrid.Children.Add(langBtn, 9, 0);

			aboutBtn = new Button { ImageSource = "info_25.png", BackgroundColor = Color.Transparent, HorizontalOptions = LayoutOptions.End, Padding = new Thickness(0) };
			aboutBtn.Clicked += aboutBtn_Clicked;
			menuGrid.Children.Add(aboutBtn, 10, 0);

			menuFrame.Content = menuGrid;
			topbarScroll.Content = menuFrame;
			menuArea.Children.Add(topbarScroll, 1, 0);

			rightArrow = new Image { Source = "arrowRight_35.png", Margin = new Thickness(0, 4, 0, 4), HorizontalOptions = LayoutOptions.End };
			menuArea.Children.Add(rightArrow, 2, 0);

			topBar.Children.Add(menuArea, 0, 0);

			var upFrame = new Frame { BackgroundColor = Color.Bisque, Padding = new Thickness(0), Margin = new Thickness(0), CornerRadius = 8 };
			upBtn = new Button { ImageSource = "up_red_25.png", BackgroundColor = Color.Transparent, Padding = new Thickness(0) };
			Grid.SetColumn(upBtn, 1);
			upBtn.Clicked += upBtn_Clicked;
			upFrame.Content = upBtn;
			topBar.Children.Add(upFrame, 1, 0);

			var downFrame = new Frame { BackgroundColor = Color.Bisque, Padding = new Thickness(0), Margin = new Thickness(0), CornerRadius = 8 };
			downBtn = new Button { ImageSource = "down_red_25.png", BackgroundColor = Color.Transparent, Padding = new Thickness(0), HorizontalOptions = LayoutOptions.End };
			Grid.SetColumn(downBtn, 2);
			downBtn.Clicked += downBtn_Clicked;
			downFrame.Content = downBtn;
			topBar.Children.Add(downFrame, 2, 0);

			mainFrame.Children.Add(topBar, 0, 0);

			// Slot name
			var slotFrame = new Frame { BackgroundColor = Color.SteelBlue, Padding = new Thickness(0), Margin = new Thickness(0) };
			slotNameLb = new Label
			{
				Text = "-",
				TextColor = Color.Yellow,
				VerticalOptions = LayoutOptions.Center,
				FontSize = 13,
				FontAttributes = FontAttributes.Bold,
				HorizontalOptions = LayoutOptions.Center
			};
			slotFrame.Content = slotNameLb;
			mainFrame.Children.Add(slotFrame, 0, 1);

			// Fertilizer list
			scrollView = new ScrollView { HeightRequest = 100, Padding = new Thickness(1), BackgroundColor = Color.MediumSpringGreen };
			listContainer = new StackLayout { BackgroundColor = Color.Transparent, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 2 };
			scrollView.Content = listContainer;
			mainFrame.Children.Add(scrollView, 0, 2);

			// Filler and total amount bar
			var midScroll = new ScrollView { HeightRequest = 55, Padding = new Thickness(0), Margin = new Thickness(0) };
			var midFrame = new Frame { CornerRadius = 8, Margin = new Thickness(0), Padding = new Thickness(0) };

			midbar = new Grid { BackgroundColor = Color.SteelBlue, ColumnSpacing = 1, RowSpacing = 0 };
			midbar.RowDefinitions.Add(new RowDefinition { Height = new GridLength(13) });
			midbar.RowDefinitions.Add(new RowDefinition { Height = new GridLength(42) });
			midbar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
			midbar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(80) });
			midbar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
			midbar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(90, GridUnitType.Star) });
			midbar.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(45) });
			midbar.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

			fillerLb = new Label
			{
				Text = Fertilizer_mixer.Resources.AppResources.Filler,
				FontSize = 12,
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.Yellow
			};
			midbar.Children.Add(fillerLb, 1, 0);

			totalAmountLb = new Label
			{
				Text = Fertilizer_mixer.Resources.AppResources.TotalAmount,
				FontSize = 12,
				VerticalOptions = LayoutOptions.Center,
				TextColor = Color.Yellow,
				HorizontalOptions = LayoutOptions.Center
			};
			midbar.Children.Add(totalAmountLb, 3, 0);

			var fillerImgFrame = new Frame
			{
				Padding = new Thickness(2),
				Margin = new Thickness(2),
				BackgroundColor = Color.LightSkyBlue,
				HorizontalOptions = LayoutOptions.End,
				CornerRadius = 5
			};
			fillerImg = new Image { Source = "filler_25.png", WidthRequest = 25, HeightRequest = 25, HorizontalOptions = LayoutOptions.End };
			fillerImgFrame.Content = fillerImg;
			midbar.Children.Add(fillerImgFrame, 0, 1);

			var fillerTxtFrame = new Frame { Padding = new Thickness(1), Margin = new Thickness(1), BackgroundColor = Color.Beige, CornerRadius = 6 };
			fillerTxt = new Entry
			{
				Text = "",
				Keyboard = Keyboard.Numeric,
				HorizontalTextAlignment = TextAlignment.End,
				FontAttributes = FontAttributes.Bold,
				FontSize = 16,
				TextColor = Color.Blue,
				WidthRequest = 60,
				Margin = new Thickness(0),
				IsEnabled = false
			};
			fillerTxt.Completed += fillerTxt_Completed;
			fillerTxt.Unfocused += fillerTxt_Unfocused;
			fillerTxtFrame.Content = fillerTxt;
			midbar.Children.Add(fillerTxtFrame, 1, 1);

			var totalAmountImgFrame = new Frame { Padding = new Thickness(2), BackgroundColor = Color.LightSkyBlue, Margin = new Thickness(2), CornerRadius = 5 };
			totalAmountImg = new Image { Source = "totalAmount_25.png", WidthRequest = 25, HeightRequest = 25, HorizontalOptions = LayoutOptions.End };
			totalAmountImgFrame.Content = totalAmountImg;
			midbar.Children.Add(totalAmountImgFrame, 2, 1);

			var netTxtFrame = new Frame { Padding = new Thickness(0), Margin = new Thickness(1), BackgroundColor = Color.Beige, CornerRadius = 5 };
			netTxt = new Entry
			{
				Text = "",
				Keyboard = Keyboard.Numeric,
				WidthRequest = 80,
				HorizontalTextAlignment = TextAlignment.End,
				FontAttributes = FontAttributes.Bold,
				FontSize = 16,
				TextColor = Color.Blue,
				HeightRequest = 20,
				Margin = new Thickness(0),
				IsEnabled = false
			};
			netTxt.Unfocused += netTxt_Unfocused;
			netTxtFrame.Content = netTxt;
			midbar.Children.Add(netTxtFrame, 3, 1);

			fertUnitBtn = new Button
			{
				Text = "g",
				TextColor = Color.Yellow,
				BackgroundColor = Color.SkyBlue,
				WidthRequest = 45,
				FontSize = 18,
				FontAttributes = FontAttributes.Bold,
				TextTransform = TextTransform.None,
				CornerRadius = 8,
				Padding = new Thickness(0),
				Margin = new Thickness(2)
			};
			fertUnitBtn.Clicked += fertUnitBtn_Clicked;
			midbar.Children.Add(fertUnitBtn, 4, 1);

			midFrame.Content = midbar;
			midScroll.Content = midFrame;
			mainFrame.Children.Add(midScroll, 0, 4);

			// Output area and side buttons
			var outputArea = new Grid { ColumnSpacing = 1, RowSpacing = 2 };
			outputArea.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			outputArea.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(35) });

			var outputFrame = new Frame { Padding = new Thickness(0), Margin = new Thickness(0), CornerRadius = 10 };
			outputView = new WebView { BackgroundColor = Color.Transparent };
			outputFrame.Content = outputView;
			outputArea.Children.Add(outputFrame, 0, 0);

			aiLayout = new StackLayout
			{
				IsVisible = false,
				Opacity = 0.5,
				BackgroundColor = Color.FromHex("#EAF082")
			};
			AbsoluteLayout.SetLayoutBounds(aiLayout, new Rectangle(0, 0, 1, 1));
			AbsoluteLayout.SetLayoutFlags(aiLayout, AbsoluteLayoutFlags.All);
			ai = new ActivityIndicator
			{
				IsRunning = false,
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Color = Color.FromHex("#F5452D")
			};
			aiLayout.Children.Add(ai);
			outputArea.Children.Add(aiLayout, 0, 0);

			var sideFrame = new Frame { CornerRadius = 10, Padding = new Thickness(0), Margin = new Thickness(0) };
			var sideScroll = new ScrollView();
			var sideGrid = new Grid { BackgroundColor = Color.SteelBlue, Margin = new Thickness(0), RowSpacing = 2 };
			sideGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(5) });
			sideGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
			sideGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
			sideGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
			sideGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
			sideGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });
			sideGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

			OneKBtn = new Button { ImageSource = "btn1000_25.png", BackgroundColor = Color.Transparent, Padding = new Thickness(0) };
			OneKBtn.Clicked += OneKBtn_Clicked;
			sideGrid.Children.Add(OneKBtn, 0, 1);

			toPDFBtn = new Button { ImageSource = "pdf_25.png", BackgroundColor = Color.Transparent, Padding = new Thickness(0) };
			toPDFBtn.Clicked += toPDFBtn_Clicked;
			sideGrid.Children.Add(toPDFBtn, 0, 2);

			toImgBtn = new Button { ImageSource = "img_25.png", BackgroundColor = Color.Transparent, Padding = new Thickness(0) };
			toImgBtn.Clicked += toImgBtn_Clicked;
			sideGrid.Children.Add(toImgBtn, 0, 3);

			helpBtn = new Button { ImageSource = "help_25.png", BackgroundColor = Color.Transparent, Padding = new Thickness(0) };
			helpBtn.Clicked += helpBtn_Clicked;
			sideGrid.Children.Add(helpBtn, 0, 4);

			leafBtn = new Button { ImageSource = "leaf_25.png", BackgroundColor = Color.Transparent, Padding = new Thickness(0) };
			leafBtn.Clicked += leafBtn_Clicked;
			sideGrid.Children.Add(leafBtn, 0, 5);

			sideScroll.Content = sideGrid;
			sideFrame.Content = sideScroll;
			outputArea.Children.Add(sideFrame, 1, 0);

			mainFrame.Children.Add(outputArea, 0, 5);

			Content = mainFrame;
		}
	}
}
