// Stand-in phone, the screen as text: the top popup, else the top modal page, else the current page of the
// navigation/tab stack; each visible view on its own line, indented by nesting, and every view that can be
// acted on numbered [N] in screen order (Bersagli holds them for the commands). Runs on the UI thread.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using Plugin.Badge.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>
    /// Builds the screen text by appending to one shared line list and one shared target list.
    /// Disegna picks the top popup, else the top modal page, else the main page. Pagina follows
    /// that page's Catena down to the shown leaf page, and Vista walks its views recursively. Each
    /// target's number is its position in Bersagli. A container or list row reserves its number
    /// before its children are drawn, and Numera then moves it onto the first line drawn for it.
    /// Neither list is ever cleared, so only a new instance starts numbering again at [1].
    /// </summary>
    class Schermo
    {
        /// <summary>A row of a ListView, tapped as the platform does.</summary>
        public class Riga
        {
            public ListView Lista;
            public int Indice;
            public Cell Cella;
        }

        static readonly ConditionalWeakTable<CarouselView, Dictionary<object, View>> caroselli = new ConditionalWeakTable<CarouselView, Dictionary<object, View>>();

        readonly List<string> righe = new List<string>();
        public List<object> Bersagli { get; } = new List<object>();

        /// <summary>The top modal page, else the app's main page.</summary>
        public static Page PaginaSotto()
        {
            Page main = Application.Current?.MainPage;
            IReadOnlyList<Page> modali = main?.Navigation.ModalStack;
            return modali != null && modali.Count > 0 ? modali[modali.Count - 1] : main;
        }

        /// <summary>The page and the pages it shows inside it, outermost first.</summary>
        public static List<Page> Catena(Page pagina)
        {
            var catena = new List<Page>();
            for (Page p = pagina; p != null && !catena.Contains(p); p = p is FlyoutPage f ? f.Detail : (p as IPageContainer<Page>)?.CurrentPage)
                catena.Add(p);
            return catena;
        }

        public string Disegna()
        {
            string caricamento = Acr.UserDialogs.UserDialogs.LoadingTitle;
            if (caricamento != null)
                righe.Add("(loading" + (caricamento == "" ? "" : ": " + caricamento) + ")");
            IReadOnlyList<Rg.Plugins.Popup.Pages.PopupPage> popup = PopupNavigation.Instance.PopupStack;
            Page sotto = PaginaSotto();
            if (popup.Count > 0)
                Pagina(popup[popup.Count - 1], "popup ");
            else if (sotto != null)
                Pagina(sotto, "");
            else
                righe.Add("(no app on the screen)");
            return string.Join("\n", righe);
        }

        static string Titolo(Page p) => string.IsNullOrEmpty(p.Title) ? "(" + p.GetType().Name + ")" : p.Title;

        void Pagina(Page pagina, string tipo)
        {
            List<Page> catena = Catena(pagina);
            Page foglia = catena[catena.Count - 1];
            Page titolata = catena.LastOrDefault(p => !string.IsNullOrEmpty(p.Title) && !(p is TabbedPage)) ?? foglia;
            righe.Add("== " + tipo + Titolo(titolata) + " ==");
            if (catena.Any(p => !p.IsVisible))
            {
                righe.Add("(blank screen)");
                return;
            }
            if (catena.Any(p => p.IsBusy))
                righe.Add("(busy)");
            foreach (ToolbarItem voce in catena.SelectMany(p => p.ToolbarItems))
                Aggiungi(0, "toolbar: " + (string.IsNullOrEmpty(voce.Text) ? Immagine(voce.IconImageSource) : voce.Text) + (voce.IsEnabled ? "" : " (disabled)"), voce);
            if (foglia is ContentPage cp && cp.Content != null)
                Vista(cp.Content, -1);
            TabbedPage schede = catena.OfType<TabbedPage>().FirstOrDefault();
            if (schede != null)
                righe.Add("tabs: " + string.Join(" | ", schede.Children.Select((p, i) => Scheda(schede, p, i))));
        }

        static string Scheda(TabbedPage schede, Page p, int i)
        {
            string titolo = p.Title;
            string badge = TabBadge.GetBadgeText(p);
            if (p is NavigationPage nav)
            {
                titolo = string.IsNullOrEmpty(titolo) ? nav.RootPage?.Title : titolo;
                badge = string.IsNullOrEmpty(badge) ? (nav.RootPage == null ? null : TabBadge.GetBadgeText(nav.RootPage)) : badge;
            }
            string testo = (i + 1) + " " + (titolo ?? "") + (string.IsNullOrEmpty(badge) ? "" : " (" + badge + ")");
            return p == schede.CurrentPage ? "*" + testo + "*" : testo;
        }

        static string Rientro(int livello) => new string(' ', 2 * Math.Max(0, livello));

        /// <summary>A line; a view that can be acted on gets the next number.</summary>
        void Aggiungi(int livello, string testo, object bersaglio = null)
        {
            if (bersaglio != null)
            {
                Bersagli.Add(bersaglio);
                testo = "[" + Bersagli.Count + "] " + testo;
            }
            righe.Add(Rientro(livello) + testo);
        }

        static string Immagine(ImageSource sorgente)
        {
            switch (sorgente)
            {
                case FileImageSource f: return f.File;
                case UriImageSource u: return u.Uri == null ? "(uri)" : System.IO.Path.GetFileName(u.Uri.AbsolutePath);
                case FontImageSource font: return font.Glyph;
                case null: return null;
                default: return "(" + sorgente.GetType().Name + ")";
            }
        }

        static string Disabilitato(VisualElement v) => v.IsEnabled ? "" : " (disabled)";

        void Vista(Element e, int livello)
        {
            if (e is VisualElement ve && !ve.IsVisible)
                return;
            switch (e)
            {
                case Label l:
                    string testo = l.FormattedText != null ? string.Concat(l.FormattedText.Spans.Select(s => s.Text)) : l.Text;
                    bool tocco = Toccabile(l);
                    if (string.IsNullOrEmpty(testo) && !tocco)
                        return;
                    // a text of several lines: one line each, blank ones left out
                    string[] parti = (testo ?? "").Split('\n').Select(t => t.Trim()).Where(t => t != "").DefaultIfEmpty("").ToArray();
                    Aggiungi(livello, parti[0], tocco ? l : null);
                    foreach (string parte in parti.Skip(1))
                        Aggiungi(livello, parte);
                    return;
                case Button b:
                    Aggiungi(livello, "(" + (string.IsNullOrEmpty(b.Text) ? Immagine(b.ImageSource) : b.Text) + ")" + Disabilitato(b), b);
                    return;
                case ImageButton ib:
                    Aggiungi(livello, "(" + Immagine(ib.Source) + ")" + Disabilitato(ib), ib);
                    return;
                case Entry en:
                    string mostrato = en.IsPassword ? new string('*', (en.Text ?? "").Length) : en.Text;
                    Aggiungi(livello, "entry \"" + mostrato + "\"" + (string.IsNullOrEmpty(en.Placeholder) ? "" : " (" + en.Placeholder + ")") + Disabilitato(en), en);
                    return;
                case Editor ed:
                    Aggiungi(livello, "editor \"" + ed.Text + "\"" + (string.IsNullOrEmpty(ed.Placeholder) ? "" : " (" + ed.Placeholder + ")") + Disabilitato(ed), ed);
                    return;
                case Switch sw:
                    Aggiungi(livello, "switch " + (sw.IsToggled ? "on" : "off") + Disabilitato(sw), sw);
                    return;
                case CheckBox cb:
                    Aggiungi(livello, "checkbox " + (cb.IsChecked ? "[x]" : "[ ]") + Disabilitato(cb), cb);
                    return;
                case Picker pk:
                    string scelta = pk.SelectedIndex >= 0 && pk.SelectedIndex < pk.Items.Count ? pk.Items[pk.SelectedIndex] : "-";
                    Aggiungi(livello, "picker" + (string.IsNullOrEmpty(pk.Title) ? "" : " (" + pk.Title + ")") + ": " + scelta
                        + " {" + string.Join(" | ", pk.Items.Select((x, i) => i + " " + x)) + "}" + Disabilitato(pk), pk);
                    return;
                case DatePicker dp:
                    Aggiungi(livello, "date " + dp.Date.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture) + Disabilitato(dp), dp);
                    return;
                case TimePicker tp:
                    Aggiungi(livello, "time " + tp.Time.ToString(@"hh\:mm", CultureInfo.InvariantCulture) + Disabilitato(tp), tp);
                    return;
                case Image im:
                    string nome = Immagine(im.Source);
                    if (nome != null || Toccabile(im))
                        Aggiungi(livello, ("image " + nome).Trim(), Toccabile(im) ? im : null);
                    return;
                case ActivityIndicator ai:
                    if (ai.IsRunning)
                        Aggiungi(livello, "(working)");
                    return;
                case WebView wv:
                    Aggiungi(livello, "web " + ((wv.Source as UrlWebViewSource)?.Url ?? "(page)"));
                    return;
                case ListView lv:
                    Lista(lv, livello);
                    return;
                case CarouselView cv:
                    Carosello(cv, livello);
                    return;
            }
            // a container: its children, a level in when there are several; tappable as a whole
            int inizio = righe.Count;
            bool toccabile = e is View v && Toccabile(v);
            if (toccabile)
                Bersagli.Add(e);
            int numero = Bersagli.Count;
            if (e is ILayoutController contenitore)
            {
                IEnumerable<Element> figli = contenitore.Children;
                if (e is Grid)
                    figli = figli.OrderBy(Grid.GetRow).ThenBy(Grid.GetColumn);
                List<Element> mostrati = figli.Where(f => !(f is VisualElement fv) || fv.IsVisible).ToList();
                foreach (Element f in mostrati)
                    Vista(f, mostrati.Count > 1 || toccabile ? livello + 1 : livello);
            }
            if (toccabile)
                Numera(inizio, numero, livello);
        }

        /// <summary>Puts [N] in front of the first line drawn since inizio (or on a line of its own).</summary>
        void Numera(int inizio, int numero, int livello)
        {
            string segno = "[" + numero + "] ";
            if (righe.Count == inizio)
                righe.Add(Rientro(livello) + segno + "(tap)");
            else
                righe[inizio] = Rientro(livello) + segno + righe[inizio].TrimStart();
        }

        static bool Toccabile(View v) => v.GestureRecognizers.OfType<TapGestureRecognizer>().Any();

        void Lista(ListView lv, int livello)
        {
            if (lv.Header is View testa)
                Vista(testa, livello);
            ITemplatedItemsList<Cell> celle = ((ITemplatedItemsView<Cell>)lv).TemplatedItems;
            for (int i = 0; i < celle.Count; i++)
            {
                Cell cella = celle[i];
                int inizio = righe.Count;
                if (cella is ViewCell vc)
                {
                    if (vc.View == null || !vc.View.IsVisible)
                        continue;
                    object riga = lv.IsEnabled && cella.IsEnabled ? new Riga { Lista = lv, Indice = i, Cella = cella } : null;
                    if (riga != null)
                        Bersagli.Add(riga);
                    int numero = Bersagli.Count;
                    Vista(vc.View, livello + 1);
                    if (riga != null)
                        Numera(inizio, numero, livello);
                }
                else if (cella is TextCell tc)
                {
                    Aggiungi(livello, tc.Text + (string.IsNullOrEmpty(tc.Detail) ? "" : " / " + tc.Detail), new Riga { Lista = lv, Indice = i, Cella = cella });
                }
            }
            if (lv.Footer is View piede)
                Vista(piede, livello);
        }

        /// <summary>A carousel shows the item at its position, drawn from the item template.</summary>
        void Carosello(CarouselView cv, int livello)
        {
            List<object> elementi = cv.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (elementi.Count == 0 || cv.ItemTemplate == null)
                return;
            int posizione = Math.Max(0, Math.Min(cv.Position, elementi.Count - 1));
            object elemento = elementi[posizione];
            Dictionary<object, View> viste = caroselli.GetOrCreateValue(cv);
            if (!viste.TryGetValue(elemento, out View vista))
            {
                vista = (View)cv.ItemTemplate.SelectDataTemplate(elemento, cv).CreateContent();
                vista.BindingContext = elemento;
                vista.Parent = cv;
                viste[elemento] = vista;
            }
            Aggiungi(livello, "carousel " + (posizione + 1) + "/" + elementi.Count);
            Vista(vista, livello + 1);
        }
    }
}
