/*
 * Implements a bottom-sheet menu whose buttons save and load route profiles in numbered slots,
 * open settings, and set default ballast and laden speeds. Handlers show dialogs through the
 * current main page and pass the chosen slot index and name to the view model. They then raise
 * DataSaved or DataLoaded so the host can react. OpenSheet and CloseSheet keep IsOpen and whether
 * the overlay catches taps in step; most handlers end by closing the sheet.
 */
using DistanceMobileCore;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DistanceMobile.ViewModels;
using Xamarin.Essentials;
using DistanceMobileCore.Consts;

namespace DistanceMobile.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MenuSheetControl : ContentView
    {
        /// <summary>
        /// Defaults to 285 and binds two-way, so a height the control sets can flow back to a bound
        /// source.
        /// </summary>
        public static BindableProperty SheetHeightProperty =
         BindableProperty.Create(nameof(SheetHeight),
             typeof(double),
             typeof(MenuSheetControl),
             defaultValue: 285d,
             defaultBindingMode: BindingMode.TwoWay);

        public static BindableProperty SheetContentProperty =
              BindableProperty.Create(nameof(SheetContent),
                                      typeof(View),
                                      typeof(MenuSheetControl),
                                      defaultValue: default(View),
                                      defaultBindingMode: BindingMode.TwoWay);

        /// <summary>
        /// Created in the constructor and also set as the BindingContext, so the XAML bindings and
        /// the handlers share one instance.
        /// </summary>
        readonly MenuSheetViewModel viewModel;
        bool isOpen;

        public bool IsOpen
        {
            get => isOpen;
            private set => isOpen = value;
        }

        public double SheetHeight
        {
            get => (double)GetValue(SheetHeightProperty);
            set
            {
                // SetValue notifies only when the value changes; the extra OnPropertyChanged
                // raises the notification even when it does not.
                SetValue(SheetHeightProperty, value);
                OnPropertyChanged(nameof(SheetHeight));
            }
        }

        public View SheetContent
        {
            get => (View)GetValue(SheetContentProperty);
            set
            {
                SetValue(SheetContentProperty, value);
                OnPropertyChanged(nameof(SheetContent));
            }
        }

        /// <summary>
        /// Explicit backing delegate, raised only after the view model's Save call in
        /// Button_Clicked.
        /// </summary>
        EventHandler dataSaved;
        public event EventHandler DataSaved { add { dataSaved += value; } remove { dataSaved -= value; } }

        EventHandler dataLoaded;
        public event EventHandler DataLoaded { add { dataLoaded += value; } remove { dataLoaded -= value; } }

        public MenuSheetControl()
        {
            InitializeComponent();
            BindingContext = viewModel = new MenuSheetViewModel();
        }

        //プロファイル保存ボタンクリック処理
        async void Button_Clicked(object sender, EventArgs e)
        {
            // With no last calculation result, only a warning is shown and the sheet stays open.
            if (GetDistanceManager.LastResult == null)
            {
                await Application.Current.MainPage.DisplayAlert("info", Messages.Get("shortroutewarn"), "ｷｬﾝｾﾙ");
            }
            else
            {
                var datalist = FileManager.GetSlotFileNames();
                var result = await Application.Current.MainPage.DisplayActionSheet("プロファイル保存スロットを選んでください。", "ｷｬﾝｾﾙ",
                    null, datalist.ToArray());
                await Task.Delay(10);
                // A dismissed action sheet gives null and the cancel button gives its own label;
                // either way nothing is saved and the sheet is left open.
                if (string.IsNullOrEmpty(result) == false && result != "ｷｬﾝｾﾙ")
                {
                    result = result.Trim();
                    // The slot name is the trimmed label without its first three characters; an
                    // unused slot yields EMPTY, so the prompt then starts blank.
                    string name = result.Substring(3);
                    var input = await Application.Current.MainPage.DisplayPromptAsync("プロファイル名を入力してください。", null, "OK", "ｷｬﾝｾﾙ",
                        name, 20, Keyboard.Text, name == "EMPTY" ? "" : name);
                    // Null means the prompt was cancelled, so the sheet closes without saving.
                    if (input == null)
                    {
                        await CloseSheet();
                        return;
                    }
                    // Accepts only non-blank names of katakana, kanji, hiragana or printable
                    // ASCII; a space lies outside \x21-\x7E, so a name containing one is rejected.
                    if (string.IsNullOrWhiteSpace(input) == false && Regex.IsMatch(input, "^[゠-ヿ一-龯ぁ-ん\x21-\x7E]+$"))
                    {
                        // Any name containing empty in any letter case, such as MyEmpty, is
                        // refused.
                        if (input.ToLower().Contains("empty"))
                        {
                            await Application.Current.MainPage.DisplayAlert("info", Messages.Get("currentshortroute"), "ｷｬﾝｾﾙ");
                        }
                        else
                        {
                            // The index is found by comparing trimmed labels against the trimmed
                            // choice.
                            viewModel.Save(datalist.FindIndex(label => label.Trim() == result), input);
                            dataSaved?.Invoke(this, EventArgs.Empty);
                        }
                    }
                    else
                    {
                        await Application.Current.MainPage.DisplayAlert("info", Messages.Get("differentscenariocalc"), "ｷｬﾝｾﾙ");
                    }
                    await CloseSheet();
                }
            }
        }

        //プロファイル読込処理
        async void Button_Clicked_1(object sender, EventArgs e)
        {
            var datalist = FileManager.GetSlotFileNames();
            var result = await Application.Current.MainPage.DisplayActionSheet("読み込むプロファイルのスロットを選んでください。", "ｷｬﾝｾﾙ", null, datalist.ToArray());
            // Computed before the cancel check; for a dismissed sheet the null-conditional leaves
            // path null instead of throwing.
            string path = result?.Trim().Substring(3);
            viewModel.IsBusy = true;
            try
            {
                await Task.Delay(10);
                if (string.IsNullOrEmpty(result) == false)
                {
                    if (result != "ｷｬﾝｾﾙ")
                    {
                        if (string.Equals(path, "EMPTY", StringComparison.InvariantCultureIgnoreCase))
                        {
                            await Application.Current.MainPage.DisplayAlert("info", Messages.Get("selectemptyslot"), "ｷｬﾝｾﾙ");
                        }
                        else
                        {
                            // IndexOf looks for the label exactly as the action sheet returned it,
                            // untrimmed.
                            viewModel.Load(datalist.IndexOf(result), path);
                            dataLoaded?.Invoke(this, EventArgs.Empty);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures from loading or the dialogs land here; the user may delete the slot's
                // files, found through GetSlotPath with a null name, and continue.
                CrashReportManager.SendReport(ex, path + " の読込に失敗しました");
                var remove = await Application.Current.MainPage.DisplayAlert("err", Messages.Get("loadprofileerr", path)
                    , "削除して続行", "ｷｬﾝｾﾙ");
                if (remove == true)
                {
                    FileManager.DeleteFiles(FileManager.GetSlotPath(datalist.IndexOf(result), null));
                }
            }
            finally
            {
                // Runs on cancel, success and failure alike, closing the sheet before the busy
                // flag is cleared.
                await CloseSheet();
                viewModel.IsBusy = false;
            }
        }

        //設定画面表示
        async void Button_Clicked_4(object sender, EventArgs e)
        {
            await viewModel.ShowSetting();
            await CloseSheet();
        }

        //入力値を保存デフォルトにする
        async void Button_Clicked_2(object sender, EventArgs e)
        {
            // The popup is closed before the values are saved and the sheet closes.
            buttonSettingPopup.IsOpen = false;
            // A null editor value becomes 1, and values below 1 are raised to 1 in the call below;
            // for example, 0.5 ballast and 12 laden are saved as 1 and 12.
            var ballast = (double)(saveDefaultBallastSpeedNumericEdit.Value ?? 1);
            var laden = (double)(saveDefaultLadenSpeedNumericEdit.Value ?? 1);
            await viewModel.SaveDefaultSpeed(ballast < 1 ? 1 : ballast, laden < 1 ? 1 : laden);
            await CloseSheet();
        }

        //ボタン設定表示
        void Button_Clicked_3(object sender, EventArgs e)
        {
            // The editors are seeded from the current settings by formatting each double and
            // parsing the text as a decimal.
            saveDefaultBallastSpeedNumericEdit.Value = decimal.Parse(viewModel.Setting.DefaultBallastSpeed.ToString());
            saveDefaultLadenSpeedNumericEdit.Value = decimal.Parse(viewModel.Setting.DefaultLadenSpeed.ToString());
            buttonSettingPopup.IsOpen = true;
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {

                // On Android, focus is dropped and then set again after 10 ms on the main thread;
                // other platforms focus directly.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    saveDefaultBallastSpeedNumericEdit.Unfocus();
                    await Task.Delay(10);
                    saveDefaultBallastSpeedNumericEdit.Focus();
                });
            }
            else
            {
                saveDefaultBallastSpeedNumericEdit.Focus();
            }
        }

        //数値入力がなくなったら最低値入れる
        void NumericEdit_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            decimal val = 1;
            if ((sender as DevExpress.XamarinForms.Editors.NumericEdit) != null)
            {
                // A null Value compares false against 1, so an empty editor stays empty; only
                // values below 1, such as 0, are reset to 1.
                if ((sender as DevExpress.XamarinForms.Editors.NumericEdit).Value < val)
                {
                    (sender as DevExpress.XamarinForms.Editors.NumericEdit).Value = val;
                }
            }
        }

        //最低値未満の入力があればエラー表示
        void NumericEdit_ValueChanged(object sender, EventArgs e)
        {
            int val = 1;
            // The error label shows while either editor holds a value below 1; a null value does
            // not count as below.
            dowhillerrlabel.IsVisible = saveDefaultBallastSpeedNumericEdit.Value < val || saveDefaultLadenSpeedNumericEdit.Value < val;
        }

        //変更画面表示
        public async Task OpenSheet()
        {
            await bottomSheet.OpenSheet();
            // Once the sheet is open, the overlay receives taps, and SheetOverlay_Tapped turns a
            // tap into a close.
            sheetOverlay.InputTransparent = false;

            IsOpen = true;
        }

        //変更画面クローズ
        public async Task CloseSheet()
        {
            // The close is awaited before IsOpen clears and the overlay stops catching taps.
            await bottomSheet.CloseSheet();
            IsOpen = false;
            sheetOverlay.InputTransparent = true;
        }

        //変更画面クローズ
        async void SheetOverlay_Tapped(object sender, EventArgs e)
        {
            await CloseSheet();
        }
    }
}
