/*
 * Walks the Shop tab on the simulated phone: the catalogue's order and stock marks, product pages,
 * a cart kept on the server, placing orders and cancelling them. Entra brings each test to the
 * category list, Aggiungi adds one product from the grid on screen and answers the notice, and
 * Carrello reads the signed-in account's saved cart as raw server text. Each test compares what
 * the screen shows with the quantities, totals, orders and stock the server holds after the step.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace DalriBex.Tests
{
    public class Shop
    {
        /// <summary>Signs in as mario, picks a service and opens the Shop tab's categories.</summary>
        static void Entra(Telefono t)
        {
            // Tab 3 is the shop, and the last category name marks the list as loaded.
            t.Griglia();
            t.Do("tab 3");
            t.Attendi("Accessori");
        }

        /// <summary>Opens the product from the product grid and adds it to the cart, then "poi" on the notice.</summary>
        static void Aggiungi(Telefono t, string prodotto, string poi)
        {
            // a product page closes itself a moment after its notice
            t.AttendiChe(s => !s.Contains("(ADD TO CART)"));
            Menu.Riquadro(t, prodotto);
            t.Tocca("(ADD TO CART)");
            // poi names the notice's button: CONTINUE SHOPPING stays in the catalogue, while VIEW
            // CART opens the cart.
            t.Attendi(poi);
            t.Tocca(poi);
        }

        /// <summary>
        /// Gives an empty string when the server holds no cart for the account, so an emptied cart
        /// can be checked with Equal.
        /// </summary>
        static string Carrello(Telefono t) => t.Server.Carrelli().TryGetValue("mario", out string c) ? c : "";

        [Fact]
        public void TheCatalogueShowsOffersFirstProductsInRowsAndFollowsTheStockStamp()
        {
            using (var t = new Telefono())
            {
                Entra(t);
                string s = t.Phone.Screen();
                // Offers come first, then the three categories in this fixed order.
                Assert.True(s.IndexOf("OFFER") < s.IndexOf("Capelli") && s.IndexOf("Capelli") < s.IndexOf("Barba") && s.IndexOf("Barba") < s.IndexOf("Accessori"));
                Menu.Riquadro(t, "Capelli");
                s = t.Attendi("Cera opaca");
                // Two lines starting with two bracketed tiles mean the products sit two to a row.
                Assert.Equal(2, Regex.Matches(s, @"(?m)^\[\d+\] \[\d+\]").Count);
                // Exactly one product is out of stock, and it is placed between the other two.
                Assert.Single(Regex.Matches(s, "PREORDER"));
                Assert.True(s.IndexOf("Balsamo") < s.IndexOf("PREORDER") && s.IndexOf("PREORDER") < s.IndexOf("Cera"));

                // Product 1's stock is set to 0 on the server. The tab is then left and reopened
                // so the catalogue is read again, now with a second PREORDER.
                Assert.True(t.Server.ImpostaGiacenza(1, 0));
                t.Do("tab 1");
                t.Do("tab 3");
                Menu.Riquadro(t, "Capelli");
                Assert.Equal(2, Regex.Matches(t.Attendi("Cera opaca"), "PREORDER").Count);

                // a product of the saved cart leaves the catalogue: the tab still opens on the categories
                Aggiungi(t, "Cera opaca", "(CONTINUE SHOPPING)");
                // Product 3, just added to the cart, is removed and the stock version raised, so
                // the app reloads the catalogue while the saved cart still names the product.
                t.Server.ImpostaNegozio(n => { n.Prodotti.RemoveAll(p => p.Id == 3); n.VersioneMagazzino++; });
                t.Do("tab 1");
                t.Do("tab 3");
                // The saved cart brings its notice, and after OK the categories still show.
                t.Attendi("Cart pending");
                t.Tocca("(OK)");
                t.Attendi("Accessori");
            }
        }

        [Fact]
        public void AnEmptyCatalogueShowsItsNoticeAndGoesBackToTheGrid()
        {
            using (var t = new Telefono())
            {
                Entra(t);
                t.Do("tab 1");
                // The associated shop has no products, so its Shop tab shows the empty notice, and
                // OK returns to the Timetable tab.
                t.Tocca("Salone Demo");
                t.Tocca("Salone Demo Pallanza");
                t.Attendi("Sara");
                t.Do("tab 3");
                t.Attendi("The shop has no items for sale yet");
                Assert.Contains("*1 Timetable*", t.Tocca("(OK)"));
            }
        }

        [Fact]
        public void AProductPageAddsToTheCartOnTheServerAndAnOutOfStockOneIsAPreorder()
        {
            using (var t = new Telefono())
            {
                Entra(t);
                // The offer tile leads to the discounted product, whose page shows its price,
                // texts and a two-image carousel.
                Menu.Riquadro(t, "OFFER");
                Menu.Riquadro(t, "Olio da barba");
                string s = t.Attendi("ADD TO CART");
                foreach (string x in new[] { "18.00", "Olio ammorbidente per barba", "Argan e jojoba", "Non usare su pelle irritata", "carousel 1/2", "4_1_1.jpg" })
                    Assert.Contains(x, s);
                // Adding it twice, once here and once through Aggiungi, gives quantity 2 for
                // product 4 and a 2+ mark on the tab.
                t.Tocca("(ADD TO CART)");
                t.Tocca("(CONTINUE SHOPPING)");
                Aggiungi(t, "Olio da barba", "(CONTINUE SHOPPING)");
                Assert.Contains("\"ProdottoId\":4,\"Quantità\":2", Carrello(t));
                t.AttendiChe(s => s.Contains("3 Shop (2+)"));

                t.Tocca("back3.png");
                Menu.Riquadro(t, "Capelli");
                // The out-of-stock tile first shows the preorder notice; after OK comes the
                // product page, and adding from it marks the line as a preorder.
                t.Tocca("PREORDER");
                t.Attendi("Preorder and you will be notified");
                t.Tocca("(OK)");
                // the notice leads to the product's page
                t.Tocca("(ADD TO CART)");
                t.Tocca("(VIEW CART)");
                // 50.00 is 2 × 18.00 for the oil plus 14.00 for the preorder line.
                Assert.Contains("Total €.50.00", t.Attendi("Your shopping cart"));
                Assert.Contains("\"ProdottoId\":2,\"Quantità\":1,\"Prezzo\":14.0,\"Preordine\":true", Carrello(t));
            }
        }

        [Fact]
        public void TheCartChangesAreSavedOnTheServerAndComeBackAfterARestart()
        {
            using (var t = new Telefono())
            {
                Entra(t);
                Menu.Riquadro(t, "Capelli");
                Aggiungi(t, "Shampoo nutriente", "(CONTINUE SHOPPING)");
                Aggiungi(t, "Cera opaca", "(VIEW CART)");
                // The shampoo and the wax come to 23.50; the wax alone later totals 11.00, so the
                // shampoo is 12.50.
                t.Attendi("Total €.23.50");
                // the cart page takes picker changes only from a second after it shows (a pool-thread timer)
                t.Do("wait 3");
                // Entry 2 sets the shampoo to quantity 3, as the server check shows: 3 × 12.50 +
                // 11.00 = 48.50.
                t.Tocca("picker", "pick", "2");
                t.Attendi("Total €.48.50");
                t.Tocca("(EXIT)");
                // By the time EXIT has run, the server copy must hold quantity 3 for product 1.
                Assert.Contains("\"ProdottoId\":1,\"Quantità\":3", Carrello(t));

                // After a restart the cart comes back from the server with the same picker value
                // and total.
                t.Riavvia();
                t.Attendi("Marco");
                t.Do("tab 3");
                t.Attendi("Cart pending");
                t.Tocca("(OK)");
                t.Tocca("icon_carello.png");
                Assert.Contains("picker: 3", t.Attendi("Total €.48.50"));
                // The first delete is refused with NO and the second confirmed, leaving only the
                // 11.00 wax line.
                t.Tocca("cestino.png");
                t.Tocca("(NO)");
                t.Tocca("cestino.png");
                t.Tocca("(YES)");
                t.Attendi("Total €.11.00");
                Assert.DoesNotContain("\"ProdottoId\":1", Carrello(t));
                Assert.Contains("\"ProdottoId\":3", Carrello(t));
                // Emptying the whole cart leaves no cart on the server, so Carrello gives an empty
                // string.
                t.Tocca("(EMPTY CART)");
                t.Tocca("(YES)");
                t.Attendi("The cart has been emptied");
                Assert.Equal("", Carrello(t));
            }
        }

        [Fact]
        public void ConfirmingTheCartPlacesTheOrderEmptiesTheCartAndOpensTheOrders()
        {
            using (var t = new Telefono())
            {
                Entra(t);
                Menu.Riquadro(t, "Capelli");
                Aggiungi(t, "Cera opaca", "(VIEW CART)");
                t.Tocca("(CONFIRM CART)");
                // Refusing the confirmation places no order: only the seeded one exists.
                t.Tocca("(NO)");
                Assert.Single(t.Server.Ordini());
                t.Tocca("(CONFIRM CART)");
                t.Tocca("(YES)");
                t.Attendi("Order confirmed");
                // The new order takes Id 2 after the seeded order 1, with a total of 11 for one
                // wax.
                Assert.Equal(11, t.Server.Ordini().Single(x => x.Id == 2).Totale);
                Assert.Equal("", Carrello(t));
                // Placing the order brings product 3's stock to 9.
                Assert.Equal(9, t.Server.Prodotti().Single(x => x.Id == 3).QtMagazzino);
                t.Tocca("(OK)");
                string s = t.Attendi("Your orders");
                // Both orders are listed, and EXIT returns to the Shop tab.
                Assert.Equal(2, Regex.Matches(s, "Order of the").Count);
                Assert.Contains("*3 Shop* |", t.Tocca("(EXIT)"));
            }
        }

        [Fact]
        public void MyOrdersShowTheirLinesAndOnlyAFreshUnpaidOrderCanBeCancelled()
        {
            using (var t = new Telefono())
            {
                Entra(t);
                Menu.Riquadro(t, "Accessori");
                Aggiungi(t, "Pettine in legno", "(VIEW CART)");
                t.Tocca("(CONFIRM CART)");
                t.Tocca("(YES)");
                t.Attendi("Order confirmed");
                t.Tocca("(OK)");
                t.Attendi("Your orders");
                // the newest first; the seeded order was placed 90 minutes ago
                t.Tocca("Order of the");
                Assert.Contains("Total €.7.50", t.Attendi("Pettine in legno"));
                // DELETE asks first: CANCEL keeps the order and YES removes it.
                t.Tocca("(DELETE)");
                t.Tocca("(CANCEL)");
                t.Tocca("(DELETE)");
                t.Tocca("(YES)");
                t.AttendiChe(s => Regex.Matches(s, "Order of the").Count == 1);
                // Only the seeded order 1 is left, and the comb's stock (product 5) reads 20
                // again.
                Assert.Equal(1, Assert.Single(t.Server.Ordini()).Id);
                Assert.Equal(20, t.Server.Prodotti().Single(x => x.Id == 5).QtMagazzino);

                // The older seeded order opens with its total and lines but offers no DELETE.
                t.Tocca("Order of the");
                string s = t.Attendi("Total €.15.00");
                Assert.Contains("Pettine in legno", s);
                Assert.DoesNotContain("(DELETE)", s);
            }
        }
    }
}
