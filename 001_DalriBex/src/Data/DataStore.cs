using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Xamarin.Essentials;

namespace DalriBex.Data
{
    /// <summary>
    /// Local store of the app. The static part is a persistent key/value store over
    /// Xamarin.Essentials Preferences; the instance part holds the 5 account slots and the
    /// selected profile, serialised with Newtonsoft into the values "Profili" and
    /// "ProfiloSelezionato", so both survive a restart.
    /// </summary>
    public class DataStore
    {
        public const int NumeroProfili = 5;

        /// <summary>
        /// Always 5 slots, index 0..4; a free slot has Username "".
        /// </summary>
        public List<CmpAccount> Profili { get; set; }
        public CmpAccount ProfiloSelezionato { get; set; }

        public DataStore()
        {
            initProfili();
        }

        #region Valori
        public static string ValoreGet(string key, string defaultValue)
        {
            try
            {
                return Preferences.Get(key, defaultValue);
            }
            catch (Exception)
            {
            }
            return defaultValue;
        }
        public static void ValoreSet(string key, string value)
        {
            try
            {
                Preferences.Set(key, value);
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Profili
        /// <summary>
        /// Reloads the slots and the selected profile from the stored values. Missing or unreadable
        /// values give 5 free slots; a missing selection falls back to the first used slot, or to an
        /// empty profile when there is none (ElencoAccountPage then makes it the Demo profile).
        /// </summary>
        public void initProfili()
        {
            List<CmpAccount> elenco = null;
            try
            {
                elenco = JsonConvert.DeserializeObject<List<CmpAccount>>(ValoreGet("Profili", ""));
            }
            catch (Exception)
            {
            }
            if (elenco == null)
                elenco = new List<CmpAccount>();

            Profili = new List<CmpAccount>();
            for (int i = 0; i < NumeroProfili; i++)
            {
                CmpAccount acc = (i < elenco.Count && elenco[i] != null) ? elenco[i] : ProfiloVuoto(i);
                if (acc.Username == null)
                    acc.Username = "";
                acc.Id = i;
                Profili.Add(acc);
            }

            ProfiloSelezionato = null;
            try
            {
                CmpAccount sel = JsonConvert.DeserializeObject<CmpAccount>(ValoreGet("ProfiloSelezionato", ""));
                if (sel != null && sel.Username != null && sel.Username != "")
                {
                    // The selection points at its slot, so edits through ProfiloSelezionato and
                    // through Profili are the same object.
                    ProfiloSelezionato = Profili.Find(x => x.Username == sel.Username && x.Key == sel.Key);
                    if (ProfiloSelezionato == null)
                        ProfiloSelezionato = Profili.Find(x => x.Username == sel.Username);
                }
            }
            catch (Exception)
            {
            }
            if (ProfiloSelezionato == null)
                ProfiloSelezionato = PrimoProfiloUsato();
        }

        /// <summary>
        /// Puts the account in the slot given by its Id (the free slot found by ElencoAccountPage)
        /// and makes it the selected profile.
        /// </summary>
        public void AddItem(CmpAccount item)
        {
            try
            {
                int i = (item.Id >= 0 && item.Id < NumeroProfili) ? item.Id : SlotLibero();
                if (i < 0)
                    return;
                item.Id = i;
                Profili[i] = item;
                ProfiloSelezionato = item;
                Salva();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Replaces the slot of the account (by Id, else by Username) and, when it is the selected
        /// one, the selection too.
        /// </summary>
        public void UpdateItem(CmpAccount item)
        {
            try
            {
                int i = IndiceProfilo(item);
                if (i < 0)
                    return;
                bool selezionato = ProfiloSelezionato == Profili[i] || (ProfiloSelezionato != null && ProfiloSelezionato.Username == Profili[i].Username);
                item.Id = i;
                Profili[i] = item;
                if (selezionato)
                    ProfiloSelezionato = item;
                Salva();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Frees the slot of that username at the selected profile's shop (the account being
        /// edited: the same username may stand at another shop too). When it was the selected
        /// profile, the first account left becomes the selected one, or an empty profile when none
        /// is left.
        /// </summary>
        public void DeleteItem(string username)
        {
            try
            {
                for (int i = 0; i < NumeroProfili; i++)
                {
                    if (Profili[i].Username == username && Profili[i].Key == ProfiloSelezionato.Key)
                    {
                        Profili[i] = ProfiloVuoto(i);
                    }
                }
                if (ProfiloSelezionato == null || ProfiloSelezionato.Username == username || !Profili.Contains(ProfiloSelezionato))
                {
                    ProfiloSelezionato = PrimoProfiloUsato();
                }
                Salva();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Makes the account the selected profile and remembers it for the next start.
        /// </summary>
        public void CaricaUltimoProfiloSelezionato(CmpAccount item)
        {
            try
            {
                int i = IndiceProfilo(item);
                ProfiloSelezionato = i >= 0 ? Profili[i] : item;
                Salva();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes the given profile back into its slot (e.g. after the linked shop changed its Key
        /// and Negozio) and stores all the profiles.
        /// </summary>
        public void SalvaProfili(CmpAccount item)
        {
            try
            {
                int i = IndiceProfilo(item);
                if (i >= 0)
                {
                    item.Id = i;
                    Profili[i] = item;
                }
                Salva();
            }
            catch (Exception)
            {
            }
        }

        private void Salva()
        {
            ValoreSet("Profili", JsonConvert.SerializeObject(Profili));
            ValoreSet("ProfiloSelezionato", JsonConvert.SerializeObject(ProfiloSelezionato));
        }

        private int IndiceProfilo(CmpAccount item)
        {
            if (item == null)
                return -1;
            if (item.Id >= 0 && item.Id < NumeroProfili && Profili[item.Id].Username == item.Username && item.Username != null && item.Username != "")
                return item.Id;
            for (int i = 0; i < NumeroProfili; i++)
            {
                if (Profili[i] == item || (Profili[i].Username != "" && Profili[i].Username == item.Username))
                    return i;
            }
            return -1;
        }

        private int SlotLibero()
        {
            for (int i = 0; i < NumeroProfili; i++)
            {
                if (Profili[i].Username == null || Profili[i].Username == "")
                    return i;
            }
            return -1;
        }

        private CmpAccount PrimoProfiloUsato()
        {
            foreach (CmpAccount acc in Profili)
            {
                if (acc.Username != null && acc.Username != "")
                    return acc;
            }
            return ProfiloVuoto(0);
        }

        private static CmpAccount ProfiloVuoto(int id)
        {
            return new CmpAccount { Id = id, Username = "", Password = "", Key = "", Nome = "", Negozio = "" };
        }
        #endregion
    }
}
