using DistanceMobile.ResLang;
using DistanceMobile.Services;
using DistanceMobile.ViewModels;
using DistanceMobile.Controls;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DistanceMobileCore;
using DistanceMobileCore.Types;
using DevExpress.XamarinForms.Editors;
using DevExpress.Data;

namespace DistanceMobile.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BunkerInfoPage : ContentPage
    {
        private readonly BunkerInfoViewModel viewModel;
        private bool isPriceAccepted;
        
        public BunkerInfoPage()
        {
            InitializeComponent();
            viewModel = new BunkerInfoViewModel();
            BindingContext = viewModel;
            priceButton.Text = ResLocalisation.Oil_Price + Environment.NewLine + ResLocalisation.ReportinUSD;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.OnAppearing();
        }
        
        void OnBunkerTypeSelected(object sender, EventArgs e)
        {
            // Pattern matching quietly skips senders that are not a SimpleButton bound to a
            // BunkerType, but the popup is still closed.
            if (sender is SimpleButton PopButton)
            {
                if (PopButton.BindingContext is BunkerType Type)
                {
                    viewModel.ChangeBunkerType(Type);
                }
            }
            bunkerTypePopup.IsOpen = false;
        }

        void OnConsumptionTapped(object sender, EventArgs e)
        {
            if (sender is StackLayout Sl)
            {
                //HFO, DO, GO, LSFO/Eco, VLSFO, ULSFO, LNG
                viewModel.SelectedConsumption = Sl.BindingContext;
                bunkerTypePopup.IsOpen = true;
            }
        }

        async void OnEconomizingPriceTapped(object sender, EventArgs e)
        {
            string Result = await ShowPriceSliderAsync(ResLocalisation.FuelEeconomizing, viewModel.ConsumptionInNm, viewModel.MinEco, viewModel.MaxEco);
            // "Temp" is the cancel marker from ShowPriceSliderAsync, so the price is changed only
            // when the slider was confirmed.
            if (Result != "Temp")
            {
                viewModel.Price = Result;
            }
        }

        async void OnAbroadPriceTapped(object sender, EventArgs e)
        {
            string Result = await ShowPriceSliderAsync(ResLocalisation.You_sure_Price_Abroad, viewModel.ConsumptionInNm, viewModel.MinAbroad, viewModel.MaxAbroad);
            if (Result != "Temp")
            {
                viewModel.Price = Result;
            }
        }

        async void OnPerformancePriceTapped(object sender, EventArgs e)
        {
            string Result = await ShowPriceSliderAsync(ResLocalisation.You_sure_Price, viewModel.ConsumptionInNm, viewModel.MinPerformance, viewModel.MaxPerformance);
            if (Result != "Temp")
            {
                viewModel.Price = Result;
            }
        }

        void OnShowInfoTapped(object sender, EventArgs e)
        {
            infoLabel.IsVisible = true;
            var animation = new Animation(v => infoLabel.Opacity = v, 0, 100);
            // The animation runs for 2500 ms with a 20 ms frame rate; the finished callback resets
            // opacity to 0, and the repeat callback returns false so it plays once.
            animation.Commit(this, "ShowAnimation", 20, 2500, Easing.Linear, (v, c) => infoLabel.Opacity = 0, () => false);
            // Commit does not wait for the animation, so this line runs straight after the
            // animation starts.
            infoLabel.IsVisible = false;
        }

        async void OnPriceOnDateTapped(object sender, EventArgs e)
        {
            // Uses the average-price range as slider bounds, the same as OnPriceTapped, with only
            // the title different.
            string Result = await ShowPriceSliderAsync(ResLocalisation.You_sure_Price_OnDate, viewModel.ConsumptionInNm, viewModel.MinAvgPrice, viewModel.MaxAvgPrice);
            if (Result != "Temp")
            {
                viewModel.Price = Result;
            }
        }

        async void OnPriceTapped(object sender, EventArgs e)
        {
            string Result = await ShowPriceSliderAsync(ResLocalisation.You_sure_Price, viewModel.ConsumptionInNm, viewModel.MinAvgPrice, viewModel.MaxAvgPrice);
            if (Result != "Temp")
            {
                viewModel.Price = Result;
            }
        }

        async void OnPriceRecentTapped(object sender, EventArgs e)
        {
            // The recent price report opens only after location permission is granted; if it is
            // refused, the tap does nothing.
            var isGranted = await wi.CheckIsLocationPermissionGranted();
            if (isGranted)
            {
                StemCompany Ste = viewModel.CourierPrice(false);

                var Aae = new DistanceMobileCore.Types.BunkerInfoConfigure
                {
                    BunkerDate = DateTime.Parse(viewModel.BunkerDate.ToString(@"yyyy-MM-dd")),
                    BunkerTime = DateTime.Parse(new TimeSpan(viewModel.BunkerDate.Hour, viewModel.BunkerDate.Minute, viewModel.BunkerDate.Second).ToString()),
                    ConfigurPrice = viewModel.SelectedPrice,
                    ConfigurType = viewModel.SelectedConsumption,
                    VesselInfo = viewModel.SelectedVesselInfo,
                    BunkerType = viewModel.SelectedEnterType,
                    StemCompany = Ste,
                    DateFrom = Ste == null ? DateTime.Now.Date : Ste.DateFrom.Date,
                    OilSupplier = viewModel.OilSupplier,
                    OilSupplierAdditional = viewModel.OilSupplierAdditional,
                    OilPlant = viewModel.OilPlant,
                    SelectedBuyCompany = viewModel.SelectedBuyCompany,
                    SelectedBuyCompanyAdditional = viewModel.SelectedBuyCompanyAdditional,
                    City = viewModel.City,
                    ConsumptionPerFuel = viewModel.ConsumptionInNm,
                };
                // The calculation result is awaited before navigation so the recent-price page
                // opens with a filled result.
                Aae.CalculationResult = await Aae.CountPrice();

                await Navigation.PushAsync(new BunkerInfoPriceRecentPage(Aae));
            }
        }

        async void OnCourierCompanyTapped(object sender, EventArgs e)
        {
            // Ignores the tap while another popup is showing, so two dialogs are never stacked.
            if(await hm.PopupNavigation.IsPopupActive())
            {
                return;
            }
            // -3 is the id used for the "selection" placeholder, so the courier popup needs a real
            // supplier and a real buyer chosen first.
            if (viewModel.SelectedOilSupplier.DId == -3 || viewModel.SelectedBuyCompany.DId == -3)
            {
                await gd.ShowListDialog(cd.ci(20981), cd.ci(429) + " " + cd.ci(430) + " " + cd.ci(431));
                return;
            }
            if (sender is StackLayout Sl)
            {
                if (Sl.BindingContext is StemCompany Ste)
                {
                    viewModel.CourCompany = Ste;
                    courierPopup.IsOpen = true;
                }
            }
        }

        async void OnBuyCompanyAdditionalTapped(object sender, EventArgs e)
        {
            // Only buyer entries (cargo type 2) of the chosen brand that are not location entries
            // count; with none, the tap does nothing.
            var Pooo = viewModel.AllOilCompany.Where(o => o.OilBrandId == viewModel.SelectedBuyCompanyAdditional.DId && o.Location == false && o.CargoTypeId == 2).ToList();

            if(Pooo.Count == 0)
            {
                return;
            }
            if (sender is StackLayout Sl)
            {
                if (Sl.BindingContext is StemCompany Ste)
                {
                    if (await pricePopup.IsPopupActive() != true)
                    {
                        viewModel.AddIconCourCompany = Ste;
                        var Ols = new Action<int>((selectedId) =>
                        {
                            // In the selection callback, 0 restores the original company, -3 sets
                            // the selection placeholder, and a positive id resolves to that
                            // entry's brand company. First throws if the id or the brand is not
                            // found.
                            if (selectedId == 0)
                            {
                                viewModel.SelectedBuyCompanyAdditional = viewModel.OriginalBuyCompany;
                            }
                            else if (selectedId == -3)
                            {
                                viewModel.SelectedBuyCompanyAdditional = BunkerInfoConfigure.Company_Selection;
                            }
                            else if (selectedId > 0)
                            {
                                // The list is filtered again inside the callback, so it uses
                                // SelectedBuyCompanyAdditional as it stands when the choice is
                                // made.
                                var Ulk = viewModel.AllOilCompany.Where(o => o.OilBrandId == viewModel.SelectedBuyCompanyAdditional.DId && o.Location == false && o.CargoTypeId == 2).ToList();
                                var Lke = viewModel.Company.Where(p => p.DId == Ulk.First(d => d.Id == selectedId).OilBrandId).First();
                                viewModel.SelectedBuyCompanyAdditional = Lke;
                            }
                        });

                        await gd.ShowSingleSelectionAdditionalCompany(cd.ci(333), ResLocalisation.Selected_company + " " + ResLocalisation.Brand, Pooo, viewModel.SelectedBuyCompanyAdditional, Ols, false);
                    }
                }
            }
        }

        async void OnBuyCompanyBranchesTapped(object sender, EventArgs e)
        {
            if (sender is StackLayout Sl)
            {
                if (Sl.BindingContext is StemCompany Ste)
                {
                    if (await pricePopup.IsPopupActive() != true)
                    {
                        string Ret = 
                        await DistanceMobile.Services.gd.ShowDatesSelection(cd.ci(5521), Ste.Branches);
                        // "Empty" is the marker for no date chosen; branches are only stored and
                        // the company reset when a date came back.
                        if (Ret != "Empty")
                        {
                            await DependencyService.Get<IBunkerCity>().AddOilCompanyBranches(Ret, Ste.Branches);

                            viewModel.SelectedBuyCompanyAdditional = viewModel.OriginalBuyCompany;
                        }
                    }
                }
            }
        }
        
        async void OnAddOilSupplierAdditionalTapped(object sender, EventArgs e)
        {
            if (await pricePopup.IsPopupActive() != true)
            {
                // -20 is the id of the extra "add" entry built here. In this callback, picking it
                // restores the original supplier, where the other handlers use 0 for that.
                var Oll1 = new StemCompany()
                {
                    Id = -20,
                    BrandDescr = cd.ci(13553),
                    BrandShortName = cd.ci(13619),
                    BrandName = cd.ci(13705),
                    OilBrandId = viewModel.SelectedOilSupplier.DId,
                    DateFrom = DateTime.Now.Date,
                    Branches = new Dictionary<int, object>()
                };
                Oll1.OilCompanyTypeName = viewModel.SelectedOilSupplier.DInfo;
                Oll1.OilCompanyType = viewModel.SelectedOilSupplier.CargoTypeId;
                viewModel.AddIconCourCompany = Oll1;
                var Ols1 = new Action<int>((selectedId) =>
                {
                    if (selectedId == -20)
                    {
                        viewModel.SelectedOilSupplierAdditional = viewModel.OriginalOilSupplier;
                    }
                    else if (selectedId == -3)
                    {
                        viewModel.SelectedOilSupplierAdditional = BunkerInfoConfigure.Company_Selection;
                    }
                    else if (selectedId > 0)
                    {
                        var Ulk = viewModel.AllOilCompany.Where(o => o.OilBrandId == viewModel.SelectedOilSupplierAdditional.DId && o.Location == false && o.CargoTypeId == 1).ToList();
                        var Lke = viewModel.Company.Where(p => p.DId == Ulk.First(d => d.Id == selectedId).OilBrandId).First();
                        viewModel.SelectedOilSupplierAdditional = Lke;
                    }
                });
                // Supplier entries use cargo type 1, buyers use cargo type 2.
                var Pooo1 = viewModel.AllOilCompany.Where(o => o.OilBrandId == viewModel.SelectedOilSupplier.DId && o.Location == false && o.CargoTypeId == 1).ToList();
                await DistanceMobile.Services.gd.ShowSingleSelectionAdditionalCompany(cd.ci(333), ResLocalisation.Selected_company + " " + ResLocalisation.Brand, Pooo1, viewModel.SelectedOilSupplierAdditional, Ols1, true);
            }
        }

        async void OnOilSupplierAdditionalTapped(object sender, EventArgs e)
        {
            var Pooo = viewModel.AllOilCompany.Where(o => o.OilBrandId == viewModel.SelectedOilSupplierAdditional.DId && o.Location == false && o.CargoTypeId == 1).ToList();

            if (Pooo.Count == 0)
            {
                return;
            }
            if (sender is StackLayout Sl)
            {
                if (Sl.BindingContext is StemCompany Ste)
                {
                    if (await pricePopup.IsPopupActive() != true)
                    {
                        viewModel.AddIconCourCompany = Ste;
                        var Ols = new Action<int>((selectedId) =>
                        {
                            if (selectedId == 0)
                            {
                                viewModel.SelectedOilSupplierAdditional = viewModel.OriginalOilSupplier;
                            }
                            else if (selectedId == -3)
                            {
                                viewModel.SelectedOilSupplierAdditional = BunkerInfoConfigure.Company_Selection;
                            }
                            else if (selectedId > 0)
                            {
                                var Ulk = viewModel.AllOilCompany.Where(o => o.OilBrandId == viewModel.SelectedOilSupplierAdditional.DId && o.Location == false && o.CargoTypeId == 1).ToList();
                                var Lke = viewModel.Company.Where(p => p.DId == Ulk.First(d => d.Id == selectedId).OilBrandId).First();
                                viewModel.SelectedOilSupplierAdditional = Lke;
                            }
                        });

                        await gd.ShowSingleSelectionAdditionalCompany(cd.ci(333), ResLocalisation.Selected_company + " " + ResLocalisation.Brand, Pooo, viewModel.SelectedOilSupplierAdditional, Ols, true);
                    }
                }
            }
        }

        async void OnOilSupplierBranchesTapped(object sender, EventArgs e)
        {
            if(sender is StackLayout Sl)
            {
                if (Sl.BindingContext is StemCompany Ste)
                {
                    if (await pricePopup.IsPopupActive() != true)
                    {
                        string Ret = await DistanceMobile.Services.gd.ShowDatesSelection(cd.ci(5521), Ste.Branches);
                        if (Ret != "Empty")
                        {
                            await DependencyService.Get<IBunkerCity>().AddOilCompanyBranches(Ret, Ste.Branches);

                            viewModel.SelectedOilSupplierAdditional = viewModel.OriginalOilSupplier;
                        }
                    }
                }
            }
        }

        async void OnOilPlantTapped(object sender, EventArgs e)
        {
            // Plants are loaded for the currently chosen additional supplier each time the picker
            // opens.
            var plants = await viewModel.HO.OilSuppliers.GetPlants(viewModel.SelectedOilSupplierAdditional.DId);
            var Olls = new Action<int>((o) =>
            {
                if (o == 0)
                {
                    viewModel.OilPlant = BunkerInfoConfigure.Family_Plant;
                }
                else if (o == -3)
                {
                    viewModel.OilPlant = BunkerInfoConfigure.MarketPlant_Selection;
                }
                else if (o > 0)
                {
                    // Non-Plant values are dropped before the id lookup; First throws if no plant
                    // has the chosen id.
                    viewModel.OilPlant = plants.Values.Select(t => t as Plant).Where(a => a != null).First(d => d.Id == o);
                }
            });
            await gd.ShowSingleSelectionPlant(ResLocalisation.Selected_company + " " + ResLocalisation.Plant, plants, viewModel.OilPlant, Olls);
        }

        async void OnPortTapped(object sender, EventArgs e)
        {
            var ports = await viewModel.HO.CpPort.GetAllPorts();
            var Olls = new Action<int>((o) =>
            {
                if (o == 0)
                {
                    viewModel.City = BunkerInfoConfigure.City_Family;
                }
                else if (o == -3)
                {
                    viewModel.City = BunkerInfoConfigure.Port_Selection;
                }
                else if (o > 0)
                {
                    viewModel.City = ports.Values.Select(t => t as CpPort).Where(a => a != null).First(d => d.Id == o);
                }
            });
            await gd.ShowSingleSelection(ResLocalisation.ConsumptionDetailsSelectPort, ports, viewModel.City, Olls);
        }

        private void OnCourierPopupClosed(object sender, EventArgs e)
        {
            // Courier pricing is removed only when the popup is really closed, not on other close
            // notifications.
            if (courierPopup.IsOpen == false)
            {
                viewModel.RemoveCourierPrice();
            }
        }

        void OnOpenPricePopupTapped(object sender, EventArgs e)
        {
            pricePopup.IsOpen = true;
        }

        async void OnSupplyInfoTapped(object sender, EventArgs e)
        {
            // Picks the buyer entry of the current brand that is valid on the bunker date, where a
            // null DateTo means open-ended, and is not abroad. If none matches, Ste is null and
            // the next line throws.
            var Ste = viewModel.AllOilCompany.Where(d => d.CargoTypeId == 2 && d.OilBrandId == viewModel.OilBrand.DId
                    && d.DateFrom <= viewModel.BunkerDate && (d.DateTo >= viewModel.BunkerDate || d.DateTo == null) && d.Abroad == false).FirstOrDefault();
            long Kil = 
            await viewModel.SupplyPriceInLocation.GetSupplyInfo(Ste.DId, Ste.Id, Ste.Branches[0] ?? 0, DateTime.Now.Date);
            await Navigation.PushAsync(new BunkerInfoPriceRecentPage(Kil));
        }

        async void OnBunkerDateTapped(object sender, EventArgs e)
        {
            if(await pricePopup.IsPopupActive() != true)
            {
                // The picker starts from the shared static bunker date rather than the page's own
                // value.
                viewModel.DtPecker_Date = BunkerInfoViewModel.s_BunkerDate;
                await gd.ShowDatesSelection(BunkerInfoPage.xm("DateTime"));
            }
        }

        private void OnOpenCourierPopupTapped(object sender, EventArgs e)
        {
            courierPopup.IsOpen = true;
        }

        async void OnExportTapped(object sender, EventArgs e)
        {
            if (await pricePopup.IsPopupActive() != true)
            {
                // Same valid-on-date buyer lookup as OnSupplyInfoTapped; here a null result is
                // allowed and DateFrom falls back to today.
                var Ste = viewModel.AllOilCompany.Where(d => d.CargoTypeId == 2 && d.OilBrandId == viewModel.OilBrand.DId
                    && d.DateFrom <= viewModel.BunkerDate && (d.DateTo >= viewModel.BunkerDate || d.DateTo == null) && d.Abroad == false).FirstOrDefault();

                var Lks = new DistanceMobileCore.Types.BunkerInfoConfigure
                {
                    BunkerDate = DateTime.Parse(viewModel.BunkerDate.ToString(@"yyyy-MM-dd")),
                    BunkerTime = DateTime.Parse(new TimeSpan(viewModel.BunkerDate.Hour, viewModel.BunkerDate.Minute, viewModel.BunkerDate.Second).ToString()),
                    VesselInfo = viewModel.SelectedVesselInfo,
                    BunkerType = viewModel.SelectedEnterType,
                    StemCompany = Ste,
                    DateFrom = Ste == null ? DateTime.Now.Date : Ste.DateFrom.Date,
                    OilSupplier = viewModel.OilSupplier,
                    OilSupplierAdditional = viewModel.OilSupplierAdditional,
                    OilPlant = viewModel.OilPlant,
                    SelectedBuyCompany = viewModel.SelectedBuyCompany,
                    SelectedBuyCompanyAdditional = viewModel.SelectedBuyCompanyAdditional,
                    City = viewModel.City,
                };
                var Options = new[] { xm("Email"), xm("PDF"), xm("Excel"), xm("Word_doc") };
                string Choice = await this.DisplayActionSheet(cd.ci(2730), xm("Cancel"), null, Options);
                // Cancel or tapping outside returns a string outside Options, giving -1, so
                // nothing is exported.
                int Jus = Array.IndexOf(Options, Choice);
                if (Jus != -1)
                {
                    // The export kind is passed 1-based in the order of Options: 1 e-mail, 2 PDF,
                    // 3 Excel, 4 Word.
                    string Har = await new jk().BunkerToStorje(Jus + 1, Lks);

                    // Any other reply string shows no message.
                    if (Har == "Sent")
                    {
                        await this.DisplayAlert(xm("Alarm"), xm("Send_to_storje"), xm("OK"));
                    }
                    else if (Har == "Connection")
                    {
                        await this.DisplayAlert(xm("Alarm"), xm("Wrong_connection"), xm("OK"));
                    }
                    else if (Har == "Error")
                    {
                        await this.DisplayAlert(xm("Alarm"), xm("Error_not_mension"), xm("Ok"));
                    }
                }
            }
        }

        async void OnPricePopupAcceptTapped(object sender, EventArgs e)
        {
            // The flag is set next to closing the popup so the polling loop in
            // ShowPriceSliderAsync reads the right outcome when IsOpen turns false.
            pricePopup.IsOpen = false;
            isPriceAccepted = true;
            await pricePopup.ClosePopupAsync();
        }

        async void OnPricePopupCancelTapped(object sender, EventArgs e)
        {
            pricePopup.IsOpen = false;
            isPriceAccepted = false;
            await pricePopup.ClosePopupAsync();
        }

        private void OnCloseCourierPopupTapped(object sender, EventArgs e)
        {
            courierPopup.IsOpen = false;
        }

        async void OnPriceAdditionalTapped(object sender, EventArgs e)
        {
            var Mik = await pricePopup.IsPopupActive();
            if (Mik != true)
            {
                if (sender is StackLayout Sl)
                {
                    if (Sl.BindingContext is KeyValuePair<string, object> D)
                    {
                        viewModel.SelectedPriceAdditional = D;
                    }
                }
            }
        }

        void OnRefreshPriceTapped(object sender, EventArgs e)
        {
            viewModel.LoadPriceRecent();
            // The button text is set back to its two-line default after reloading, the same text
            // as in the constructor.
            priceButton.Text = ResLocalisation.Oil_Price + Environment.NewLine + ResLocalisation.ReportinUSD;
        }

        void OnPriceCancelClicked(object sender, EventArgs e)
        {
            // Sets the flag before closing, because the waiting loop may resume as soon as IsOpen
            // is false.
            isPriceAccepted = false;
            pricePopup.IsOpen = false;
        }

        void OnPriceConfirmClicked(object sender, EventArgs e)
        {
            isPriceAccepted = true;
            pricePopup.IsOpen = false;
        }

        /// <summary>
        /// Builds a price slider popup in code, shows it, and waits until it closes. Returns "Temp"
        /// when the user cancels, otherwise the chosen value as text. min and max default to 0 and
        /// 100 when not given.
        /// </summary>
        private async Task<string> ShowPriceSliderAsync(string title, double value, double min = 0, double max = 100)
        {
            decimal minRounded = Decimal.Round(Convert.ToDecimal(min), 2);
            decimal maxRounded = Decimal.Round(Convert.ToDecimal(max), 2);
            decimal valueRounded = Decimal.Round(Convert.ToDecimal(value), 2);
            // Starts as an empty combo so the layout below always has an element to place; it is
            // only filled with a quality list for HFO and IFO380.
            var QualityExHfo = new SfComboBoxWithCheckBox();
            if (viewModel.SelectedEnterType == BunkerType.HFO)
            {
                QualityExHfo = new SfComboBoxWithCheckBox
                {
                    DisplayMemberPath = cd.ci(16312),
                    ValueMemberPath = cd.ci(14511),
                    ItemsSource = new DistanceMobileCore.Model.Bunkers.BunkersQuality.L(),
                    SelectedValuePath = cd.ci(15321),
                    WidthRequest = 240,
                };
            }
            else if (viewModel.SelectedEnterType == BunkerType.IFO380)
            {
                QualityExHfo = new SfComboBoxWithCheckBox
                {
                    DisplayMemberPath = cd.ci(16312),
                    ValueMemberPath = cd.ci(14511),
                    ItemsSource = new DistanceMobileCore.Model.Bunkers.BunkersQuality.Ifo380(),
                    SelectedValuePath = cd.ci(15321),
                    WidthRequest = 240,
                };
            }

            Label Do1 = new Label { HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Center };
            // The slider's lower bound is the incoming value, not min, so the thumb starts at its
            // far left and can only move up toward max. If value is greater than max, the
            // Minimum/Maximum pair is inconsistent.
            Slider Df = new Slider { Maximum = max, Minimum = value, Value = value, WidthRequest = 250, MinimumTrackColor = Color.SkyBlue };
            Label Df1 = new Label { Text = cd.ci(24243) + cd.ci(25149) + Df.Value.ToString(), HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Center, IsVisible = viewModel.SelectedEnterType == BunkerType.HFO || viewModel.SelectedEnterType == BunkerType.IFO380, WidthRequest = 250 };

            Label Labin = new Label
            {
                Text = cd.ci(27303) + $"{max}" + "%" + cd.ci(27319) + $"{minRounded}" + cd.ci(27324) + $"{maxRounded}" +
                  cd.ci(4857) + "$" + hj.se().ToString(cd.ci(7013)) + cd.ci(27333) + $"{value}" + "$",
                HorizontalTextAlignment = TextAlignment.Center,
                FontSize = 14,
                HorizontalOptions = LayoutOptions.Center
            };

            Label Kins = new Label { Text = cd.ci(26369) + $"{Df.Value}", HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Center, WidthRequest = 250 };

            StackLayout Si = new StackLayout { Children = { Labin } };

            Df.ValueChanged += (slider, args) =>
            {
                // Do1 shows minRounded plus the slider position as a percentage, e.g. minRounded
                // 1.25 and slider 3.5 give "4.75%". Do1 is only placed in the General layout.
                Do1.Text = $"{Decimal.Round(Convert.ToDecimal(minRounded) + Convert.ToDecimal(Df.Value), 2)}" + "%";

                Kins.Text = cd.ci(26369) + $"{Df.Value}";
                // With no quality selected, SelectedValue is null and 1 is shown in its place.
                Df1.Text = cd.ci(24243) + cd.ci(25149) + $"{QualityExHfo.SelectedValue ?? 1}" + cd.ci(25149) + $"{Df.Value}";
                Labin.Text = cd.ci(27303) + $"{max}" + "%" + cd.ci(27319) + $"{minRounded}" + cd.ci(27324) + $"{maxRounded}" +
                cd.ci(4857) + "$" + hj.se().ToString(cd.ci(7013)) + cd.ci(27333) + $"{value}" + "$";

                Si.Children.Clear();
                // The summary label is rebuilt on every move: valueRounded plus a tenth of the
                // slider position, e.g. value 500 and slider 20 give 502. The label is replaced
                // rather than updated, so Si always holds exactly one child after the first move.
                Si.Children.Add(new Label { Text = cd.ci(27326) + $"{Decimal.Round(valueRounded + (Convert.ToDecimal(Df.Value / 10)), 2)}" + "$" 
                + hj.se().ToString(cd.ci(7013)) + cd.ci(27333) + $"{min}" + "$", HorizontalTextAlignment = TextAlignment.Center, HorizontalOptions = LayoutOptions.Center, FontSize = 14 });
            };

            // Xd is 1 when the quality picker is in use and 0 otherwise, adding 30 units to the
            // height of the fourth grid row.
            int Xd = 0;

            if(viewModel.SelectedEnterType == BunkerType.HFO || viewModel.SelectedEnterType ==BunkerType.IFO380)
            {
                QualityExHfo.SelectionChanged += (combo, args) =>
                {
                    Df1.Text = cd.ci(24243) + cd.ci(25149) + $"{QualityExHfo.SelectedValue ?? 1}" + cd.ci(25149) + $"{Df.Value}";
                };
                ++Xd;
            }

            // If the vessel type is neither ECA nor General, grd stays an empty Grid; the popup
            // then shows nothing, and reading Children[1] when the popup is accepted fails.
            Grid grd = new Grid();
            // The ECA layout is wider (340) and has a shorter slider row (45) than the General
            // layout (300 and 80), which puts Do1 beside the slider.
            if (viewModel.SelectedVesselInfo.VesselType == VesselType.ECA)
            {
                grd = new Grid
                {
                    RowDefinitions =
                {
                    new RowDefinition{Height=35},
                    new RowDefinition{Height=45},
                    new RowDefinition{Height=50},
                    new RowDefinition{Height=50+(Xd*30)},
                    new RowDefinition{Height=60},
                },
                    ColumnDefinitions =
                {
                    new ColumnDefinition{Width=340}
                },
                    Children =
                {
                    {new StackLayout{Children={new Label{Text=cd.ci(27309) + title+cd.ci(27321),HorizontalOptions= LayoutOptions.Center,FontSize=16}}},0,0 },
                        {new StackLayout{Padding=new Thickness(0,10,0,10),Children={Df,new StackLayout{Children={Kins},HorizontalOptions= LayoutOptions.Center } } },0,1 },
                        {Si,0,2 },
                        {new StackLayout{Padding=new Thickness(0,10,0,0),Children={Df1,QualityExHfo},HorizontalOptions= LayoutOptions.Center },0,3 },
                        {new StackLayout{Orientation=StackOrientation.Horizontal,HorizontalOptions= LayoutOptions.Center,Children={new CustomButton{Text=cd.ci(25821),Color=Color.Black,WidthRequest=110,Command=new Command(() => OnPriceCancelClicked(null, EventArgs.Empty))},
                        new CustomButton{Text=cd.ci(024182),Color=Color.Black,WidthRequest=110,Command=new Command(() => OnPriceConfirmClicked(null, EventArgs.Empty)) } } },0,4 },
                }
                };
            }
            else if (viewModel.SelectedVesselInfo.VesselType == VesselType.General)
            {
                grd = new Grid
                {
                    RowDefinitions =
                {
                    new RowDefinition{Height=35},
                    new RowDefinition{Height=80},
                    new RowDefinition{Height=50},
                    new RowDefinition{Height=50+(Xd*30)},
                    new RowDefinition{Height=60},
                },
                    ColumnDefinitions =
                {
                    new ColumnDefinition{Width=300}
                },
                    Children =
                {
                    {new StackLayout{Children={new Label{Text=cd.ci(27309) + title+cd.ci(27321),HorizontalOptions= LayoutOptions.Center,FontSize=16}}},0,0 },
                        {new StackLayout{Orientation = StackOrientation.Horizontal, HorizontalOptions = LayoutOptions.Center, Padding=new Thickness(0,10,0,10),Children={Do1,Df,new StackLayout{Children={Kins},HorizontalOptions= LayoutOptions.Center } } },0,1 },
                         {Si,0,2 },
                        {new StackLayout{Padding=new Thickness(0,10,0,0),Children={Df1,QualityExHfo},HorizontalOptions= LayoutOptions.Center},0,3 },
                        {new StackLayout{Orientation=StackOrientation.Horizontal,HorizontalOptions= LayoutOptions.Center,Children={new CustomButton{Text=cd.ci(25821),Color=Color.Black,WidthRequest=110,Command=new Command(() => OnPriceCancelClicked(null, EventArgs.Empty))},
                        new CustomButton{Text=cd.ci(024182),Color=Color.Black,WidthRequest=110,Command=new Command(() => OnPriceConfirmClicked(null, EventArgs.Empty)) } } },0,4 },
                }
                };
            }

            pricePopup.Content = grd;
            pricePopup.WidthRequest = 350;
            pricePopup.HeightRequest = 350;
            pricePopup.IsOpen = true;

            // The short delay gives the popup time to report itself open before the polling loop
            // starts checking IsOpen.
            await Task.Delay(100);
            // Polls every 10 ms until IsOpen turns false; the accept and cancel handlers set
            // isPriceAccepted before closing, so the flag is settled by the time the loop ends. If
            // the popup is never closed, the awaiting tap handler never resumes.
            while (pricePopup.IsOpen == true)
            {
                await Task.Delay(10);
            }
            // A cancelled or dismissed slider returns the marker "Temp", which every caller
            // compares against to leave viewModel.Price untouched; keep the marker and those
            // comparisons in step.
            if (isPriceAccepted != true)
            {
                return "Temp";
            }
            // Only reached when isPriceAccepted is true; the returned text is whatever
            // BindingContext the grid's second child carries, so changing the child order or what
            // that child binds to changes the price handed back to the callers.
            return grd.Children[1].BindingContext.ToString();
        }
    }
}
