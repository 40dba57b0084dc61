/*
 * Keeps one shared instance holding the market's company listings and modifier listings. It edits
 * them, saves and reloads them as a positional comma-separated file, and exports them as script
 * enums, structs and an init procedure, a numbered string table, XML stat entries, text reports
 * and tab or comma separated tables. The static members forward to that instance, so Start must
 * run first: some wrappers test for a missing instance, while LoadData, SaveData, the Add methods
 * and the script generators dereference it directly. Listings point at each other by reference in
 * memory and by list index in the save file, so list order is part of the data.
 * GenerateXMLStatNames rebuilds three parallel lists that StructsAndInit and genOnlineXMLEntries
 * read straight after calling it. Some exports also rewrite data as they run: the modifier enum
 * export renames duplicate enums, and building the string table can replace company names and
 * tags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Text;
using System.IO;

namespace Stockstar
{
    /// <summary>
    /// Static members forward to the single instance in myInstance, and the m-prefixed instance
    /// members do the work on the Companies and Modifiers lists.
    /// </summary>
    public class MarketData
    {
        public static void Start()
        {
            if (myInstance != null) return; //already intialised
            // The constructor is private, so this line is the only place an instance is made; a
            // second Start keeps the existing lists and their data.
            myInstance = new MarketData();
        }

        /// <summary>
        /// This wrapper has no null check, so calling it before Start throws a
        /// NullReferenceException instead of returning quietly like the removal wrappers do.
        /// </summary>
        internal static void LoadData(string p)
        {
            myInstance.Load(p);
        }

        /// <summary>
        /// This wrapper also dereferences myInstance without a check; Save overwrites the file at
        /// p.
        /// </summary>
        internal static void SaveData(string p)
        {
            myInstance.Save(p);
        }


        /// <summary>
        /// Both lists exist from construction on, so after Start the null tests in mAddCompany and
        /// mAddModifier only fail if a caller has replaced a public list field with null.
        /// </summary>
        private MarketData()
        {
            Companies = new List<CompanyListing>();
            Modifiers = new List<ModifierListing>();
        }

        /// <summary>
        /// The one shared instance; it stays null until Start and is never cleared afterwards.
        /// </summary>
        static MarketData myInstance = null;

        /// <summary>
        /// Positions in these lists matter: Save writes attached modifiers and competitors as
        /// indices into them, and the script enums, struct arrays and string labels are emitted in
        /// list order.
        /// </summary>
        public List<CompanyListing> Companies = null;
        public List<ModifierListing> Modifiers = null;

        /// <summary>
        /// Returns the new company's index, or -1 if the list is missing.
        /// </summary>
        internal static int AddCompany()
        {
            return myInstance.mAddCompany();
        }

        private int mAddCompany()
        {
            // -1 tells the caller that nothing was added.
            if (Companies == null) return -1;
            CompanyListing newCompany = new CompanyListing();
            //set default settings here
            newCompany.Name = "Default";
            newCompany.ShortTag = "DEF";
            newCompany.EnumString = "BSS_DEF";
            newCompany.bOnline = false;
            newCompany.bAutoGenEnum = false;
            // Every new company starts with the same name, tag and enum string, so the caller's
            // later edits are what make its enum entry distinct.
            Companies.Add(newCompany);
            // The listing was just appended and is a new object, so IndexOf finds it at the end
            // and the result equals Companies.Count - 1, for example 3 when three companies
            // already existed.
            return Companies.IndexOf(newCompany);
        }

        /// <summary>
        /// Returns the new modifier's index, or -1 if the list is missing.
        /// </summary>
        internal static int AddModifier()
        {
            return myInstance.mAddModifier();
        }

        /// <summary>
        /// Fields not set here keep the ModifierListing initialisers: shared, positive
        /// interpretation, scale 1 and no external enum.
        /// </summary>
        private int mAddModifier()
        {
            if (Modifiers == null) return -1;
            ModifierListing newModifier = new ModifierListing();
            //set attributes here
            newModifier.Name = "Default";
            newModifier.GeneratedEnum = "BSM_DEF";
            newModifier.bAutoGenEnum = false;
            // Like mAddCompany, the new object sits at the end, so the returned index is
            // Modifiers.Count - 1.
            Modifiers.Add(newModifier);
            return Modifiers.IndexOf(newModifier);
        }

        /// <summary>
        /// Takes a list position, not a listing; a missing instance makes the call do nothing.
        /// </summary>
        internal static void RemoveCompany(int p)
        {
            if (myInstance == null) return;
            myInstance.mRemoveCompany(p);
        }

        /// <summary>
        /// An out-of-range p returns quietly, before the competitor cleanup reads Companies[p].
        /// </summary>
        internal void mRemoveCompany(int p)
        {
            // The range test below turns -1 and any index past the end into a no-op.
            if (Companies == null) return;
            if (p >= Companies.Count || p < 0) return; //invalid index
            // Competitor links are object references, so every other company's Competitors list is
            // purged of the removed listing first; otherwise Save would write that reference as
            // Companies.IndexOf, which gives -1 once the listing has left the list.
            for (int i = 0; i < Companies.Count; ++i)
            {
                // A company's own Competitors list goes away with the company, so only the other
                // listings need purging.
                if (i == p) continue;//skip self
                if (Companies[i].Competitors.Contains(Companies[p]))
                {
                    Companies[i].Competitors.Remove(Companies[p]);
                }
            }

            // RemoveAt shifts every later listing down one place; removing index 1 from [A, B, C]
            // leaves C at index 1, so indices held by callers go stale.
            Companies.RemoveAt(p);
        }

        /// <summary>
        /// Unlike RemoveCompany, this wrapper takes the modifier object and resolves its position
        /// itself.
        /// </summary>
        internal static void RemoveModifier(ModifierListing p)
        {
            if (myInstance == null) return;
            myInstance.mRemoveModifier(myInstance.Modifiers.IndexOf(p));
        }

        /// <summary>
        /// Every attachment of the modifier is removed from every company before the modifier
        /// itself. An out-of-range p, such as -1 from an unknown modifier, returns quietly.
        /// </summary>
        internal void mRemoveModifier(int p)
        {
            if (Modifiers == null) return;
            if (p >= Modifiers.Count || p < 0) return; //invalid index
            // Attachments are references to the modifier object, so each company's lists are
            // scanned before the modifier leaves Modifiers.
            foreach (CompanyListing company in Companies)
            {
                for (int i = 0; i < company.AttachedModifiers.Count; ++i) //we need to remove self from all companies
                {
                    if (company.AttachedModifiers[i] == Modifiers[p])
                    {
                        // AttachedModifiers and AttachedModifierInterpretations are parallel
                        // lists, so both lose the same slot and each remaining interpretation
                        // stays beside its modifier.
                        company.AttachedModifiers.RemoveAt(i);
                        company.AttachedModifierInterpretations.RemoveAt(i);
                        // After a removal the next entry slides into slot i, so i steps back to
                        // recheck it; with [M, M, X] the first pass removes slot 0, i returns to 0
                        // and the second M is found too.
                        --i;
                    }
                }
            }

            Modifiers.RemoveAt(p);
        }

        /// <summary>
        /// Answers whether the listing object is still in Companies; it gives false before Start.
        /// </summary>
        internal static bool IsCompanyValid(MarketData.CompanyListing companyListing)
        {
            if (myInstance == null) return false;
            return myInstance.mIsCompanyValid(companyListing);
        }

        private bool mIsCompanyValid(CompanyListing companyListing)
        {
            // CompanyListing does not override Equals, so Contains tests reference identity; a
            // separate listing with identical fields is not counted as valid.
            return Companies.Contains(companyListing);
        }

        /// <summary>
        /// Same reference check for modifiers, false before Start.
        /// </summary>
        internal static bool IsModifierValid(ModifierListing modifierListing)
        {
            if (myInstance == null) return false;
            return myInstance.mIsModifierValid(modifierListing);
        }

        private bool mIsModifierValid(ModifierListing modifierListing)
        {
            return Modifiers.Contains(modifierListing);
        }

        /// <summary>
        /// One company entry: display strings, the enum text used in generated script, links to
        /// attached modifiers and competitors, and the numbers written into the offline price
        /// attributes and the analytics tables.
        /// </summary>
        public class CompanyListing
        {
            /// <summary>
            /// The stored form of the name, with '|' in place of each comma so the name can be
            /// written to the comma-separated save file unchanged; Save writes this field, and Load
            /// goes back through the Name setter.
            /// </summary>
            public string nameraw = null;
            /// <summary>
            /// The two Replace calls mirror each other: "North, South" is stored as "North| South"
            /// and read back as "North, South", while a '|' typed into a name also comes back as a
            /// comma.
            /// </summary>
            public string Name { get { return nameraw.Replace("|", ","); } set { nameraw = value.Replace(",", "|"); } }

            public string ShortTag = null;
            public string EnumString = null;

            public bool bAutoGenEnum = false;
            public bool bOnline = false;

            /// <summary>
            /// References into MarketData.Modifiers; the same modifier object can be attached to
            /// many companies.
            /// </summary>
            public List<ModifierListing> AttachedModifiers;
            /// <summary>
            /// Parallel to AttachedModifiers, index for index: 0 means use the modifier's own
            /// bInterpretation, 1 forces positive and 2 forces negative, as the report methods read
            /// it.
            /// </summary>
            public List<int> AttachedModifierInterpretations;

            /// <summary>
            /// Still written by Save and read back by Load in the floats section, so the field must
            /// stay for the file layout to line up.
            /// </summary>
            public float fStartingPrice = 1.0f; //deprecated
            public float fStartingSensitivity = 0.02f ; //deprecated, do not use

            public string comment = null; //MUST NOT CONTAIN COMMAS OR COLONS - spaces exchanged for dashes, commas replaced with spaces, colons replaced with spaces

            /// <summary>
            /// References to other listings in the same Companies list; Save writes them as indices
            /// into that list.
            /// </summary>
            public List<CompanyListing> Competitors;

            /// <summary>
            /// These six values feed the offline attribute initialisation in StructsAndInit, the
            /// stats section of the save file and the analytics table.
            /// </summary>
            public float bullishness = 1.0f;
            public float bearishness = 1.0f;
            public float ceiling = 1000.0f;
            public float floor = 3.5f;
            public float stepcap = 3.5f;
            public float noisiness = 0.1f;

            /// <summary>
            /// Each company copies the current InclinationConstants values when it is constructed,
            /// so later changes to those static fields do not reach existing listings.
            /// </summary>
            public float IDV = InclinationConstants.IDV;
            public float IPHV = InclinationConstants.IPHV;
            public float ISAV = InclinationConstants.ISAV;
            public float IABS = InclinationConstants.IABS;
            public float IFBB = InclinationConstants.IFBB;
            public float ICBB = InclinationConstants.ICBB;

            /// <summary>
            /// All three lists are created empty here, so code that adds attachments or competitors
            /// does not need null checks.
            /// </summary>
            public CompanyListing()
            {
                AttachedModifiers = new List<ModifierListing>();
                AttachedModifierInterpretations = new List<int>();
                Competitors = new List<CompanyListing>();
            }

            public override string ToString()
            {
                return Name;
            }

            /// <summary>
            /// Turns the text into the restricted form the save file needs, so that its commas and
            /// colons cannot split the comment into separate fields.
            /// </summary>
            internal void SetComment(string p)
            {
                // Spaces become dashes before commas and colons become spaces, so original spaces
                // and replaced punctuation stay distinct: "a b,c:d" becomes "a-b c d".
                string newstring = p.Replace(' ', '-');
                newstring = newstring.Replace(',', ' ');
                newstring = newstring.Replace(':', ' ');

                comment = newstring;
            }

        }

        /// <summary>
        /// Default starting values for the per-company fields of the same names; they are static
        /// fields rather than constants, so they can change at run time.
        /// </summary>
        public static class InclinationConstants
        {
            public static float IDV = 0.995f;
            public static float IPHV = 0.66f;
            public static float ISAV = 0.33f;
            public static float IABS = 0.02f;
            public static float IFBB = 0.01f;
            public static float ICBB = 0.01f;
        }

        /// <summary>
        /// Hands out the live list rather than a copy, so callers' additions and removals change
        /// the model directly; null before Start.
        /// </summary>
        public static List<CompanyListing> getCompanyList
        {
            get
            {
                if (myInstance == null) return null;
                return myInstance.Companies;
            }
        }

        /// <summary>
        /// Same live-list access for modifiers.
        /// </summary>
        public static List<ModifierListing> getModifierList
        {
            get
            {
                if (myInstance == null) return null;
                return myInstance.Modifiers;
            }
        }

        /// <summary>
        /// Written by GenerateXMLStatNames and read right after in StructsAndInit; it is
        /// index-aligned with ModXMLList and with the name list that method returns.
        /// </summary>
        public List<string> ModifierXMLMatchingList = null;

        /// <summary>
        /// Does nothing before Start or for a listing that is not in Companies or has bAutoGenEnum
        /// off.
        /// </summary>
        internal static void GenerateCompanyEnum(CompanyListing companyListing)
        {
            if (myInstance == null) return;
            myInstance.mGenerateCompanyEnum(companyListing);
        }

        /// <summary>
        /// Builds the enum from the display name: upper-cased, with the five capital vowels
        /// removed, then prefixed. "Default" becomes "DEFAULT", then "DFLT", then "BSU_DFLT";
        /// spaces and other characters stay.
        /// </summary>
        private void mGenerateCompanyEnum(CompanyListing companyListing)
        {
            if (!Companies.Contains(companyListing)) return;
            if (!companyListing.bAutoGenEnum) return;
            string newEnum = companyListing.Name;
            newEnum = newEnum.ToUpper();
            newEnum = newEnum.Replace("A", "");
            newEnum = newEnum.Replace("E", "");
            newEnum = newEnum.Replace("I", "");
            newEnum = newEnum.Replace("O", "");
            newEnum = newEnum.Replace("U", "");
            newEnum = "BSU_" + newEnum;

            companyListing.EnumString = newEnum;
            return;
        }

        internal static void GenerateModifierEnum(ModifierListing modifierListing)
        {
            if (myInstance == null) return;
            myInstance.mGenerateModifierEnum(modifierListing);
        }

        /// <summary>
        /// Same derivation for modifiers with the BSM_ prefix, matching the prefix mAddModifier
        /// gives new modifiers. "Oil Price" becomes "OIL PRICE", then "L PRC", then "BSM_L PRC";
        /// Load later strips the space from the saved enum.
        /// </summary>
        private void mGenerateModifierEnum(ModifierListing modifierListing)
        {
            if (!Modifiers.Contains(modifierListing)) return;
            if (!modifierListing.bAutoGenEnum) return;
            string newEnum = modifierListing.Name;
            newEnum = newEnum.ToUpper();
            newEnum = newEnum.Replace("A", "");
            newEnum = newEnum.Replace("E", "");
            newEnum = newEnum.Replace("I", "");
            newEnum = newEnum.Replace("O", "");
            newEnum = newEnum.Replace("U", "");
            newEnum = "BSM_" + newEnum;

            modifierListing.GeneratedEnum = newEnum;
            return;
        }

        /// <summary>
        /// No null check: the instance must exist before the header export runs.
        /// </summary>
        public static string genScriptCompanyList()
        {
            return myInstance.ScriptCompanyList();
        }
        /// <summary>
        /// Emits one enum line per company in Companies order, so struct array positions line up
        /// with the list, and closes with the total entry that StructsAndInit uses as the listings
        /// array size.
        /// </summary>
        public string ScriptCompanyList()
        {
            string ret = "";
            ret += "\tENUM BAWSAQ_COMPANIES\n";
            foreach (CompanyListing cl in Companies)
            {
                // An offline company with EnumString "BSU_DFLT" and name "Default" produces
                // "BS_CO_BSU_DFLT,// Default// Offline".
                ret += "\t\t" + stockAbbrev + "_CO_" + cl.EnumString + ",// " + cl.Name;
                if (cl.bOnline) ret += "// Online"; else ret += "// Offline";
                ret += "\n";
            }

            ret += "\t\t" + stockAbbrev + "_CO_TOTAL_LISTINGS\n";
            ret += "\tENDENUM\n";
            return ret;
        }

        public static string genScriptModfierList()
        {
            return myInstance.ScriptModfierList();
        }

        /// <summary>
        /// Makes every GeneratedEnum unique before the modifier enum is written, changing the
        /// stored values, which the next Save then persists.
        /// </summary>
        public void RemoveModifierDuplicates()
        {
            //remove modifier enum duplicates
            int errcount = 0;
            // For each modifier, every other modifier whose enum compares equal gets a counter
            // appended, starting at 0. Three modifiers named "BSM_X" become "BSM_X", "BSM_X0" and
            // "BSM_X1" during the i = 0 pass, and the later passes find no more matches, so
            // errcount is 2.
            for (int i = 0; i < Modifiers.Count; ++i)
            {
                int incrementer = 0;
                for (int j = 0; j < Modifiers.Count; ++j)
                {
                    if (i == j) continue;
                    // CompareTo is the culture-sensitive string comparison, not an ordinal one.
                    if (Modifiers[i].GeneratedEnum.CompareTo(Modifiers[j].GeneratedEnum) == 0)
                    {
                        Modifiers[j].GeneratedEnum += incrementer;
                        ++incrementer;

                        ++errcount;
                    }
                }
            }
            // A message box is shown only when something was renamed; the modal dialog holds up
            // the export until it is dismissed.
            if (errcount != 0) System.Windows.MessageBox.Show("Warning: " + errcount + " duplicate modifier enum names detected and changed.");
        }

        public string ScriptModfierList()
        {
            // Runs first, so each GeneratedEnum written below and later by StructsAndInit is
            // already in its renamed form.
            RemoveModifierDuplicates();

            string ret = "";
            ret += "\tENUM " + stockAbbrev + "MF_TYPES\n";

            foreach (ModifierListing ml in Modifiers)
            {
                // Modifiers without an external enum always pass, while an external-enum modifier
                // passes only when at least one offline company has it attached.
                bool passOverride = false;
                if (!ml.bExtEnum) passOverride = true;
                if (!passOverride)
                {
                    foreach (CompanyListing cl in Companies) //skip default offline enums, but allow for additional arbitrary external enums
                    {
                        if (!cl.bOnline) //is it neither bound and online nor an override?
                        {
                            if (cl.AttachedModifiers.Contains(ml)) passOverride = true;
                        }
                    }
                }
                // Emission rules: a shared modifier gets one entry; an unshared one gets an entry
                // per company it is attached to, suffixed _FOR_ and the company's enum, so with no
                // attachments it gets none; an external one gets a single entry.
                if (passOverride)
                {
                    if (!ml.bExtEnum)
                    {
                        if (ml.bShared)
                        {
                            // A shared modifier with enum "BSM_OIL" and name "Oil" is written as
                            // "BSMF_BSM_OIL, //Oil", since stockAbbrev and "MF_" are joined
                            // without a separator.
                            ret += "\t\t" + stockAbbrev + "MF_" + ml.GeneratedEnum + ", //" + ml.Name + "\n";
                        }
                        else
                        {
                            foreach (CompanyListing company in Companies)
                            {
                                if (company.AttachedModifiers.Contains(ml))
                                {
                                    ret += "\t\t" + stockAbbrev + "MF_" + ml.GeneratedEnum + "_FOR_" + company.EnumString + ",// " + ml.Name + " : used by " + company.Name + "\n";
                                }
                            }
                        }
                    }
                    else
                    {
                        ret += "\t\t" + stockAbbrev + "MF_" + ml.GeneratedEnum + ", //"+ml.Name+" //this is an external enum used by offline\n";
                    }
                }
            }
            // Closing total entry; StructsAndInit uses it to size the modifiers array.
            ret += "\t\t" + stockAbbrev + "MF_TOTAL_INDICES\n";
            ret += "\tENDENUM\n";
            return ret;
        }

        public static string genStructsAndInit()
        {
            return myInstance.StructsAndInit();
        }

        /// <summary>
        /// Emits struct definitions, global arrays and an init procedure. Online and offline
        /// companies are split into two lists, so each company gets an index inside its own group.
        /// For companies [A online, B offline, C online], A and C get StatIndex 0 and 1, B gets 0,
        /// the online stat array has 2 slots and the offline attribute array has 1.
        /// </summary>
        public string StructsAndInit()
        {
            string ret = "CONST_INT MAX_STOCK_PRICE_LOG_ENTRIES 14 //two logs a day\n\n";

            // Builds the same purged string list that Strings writes, so the label numbers printed
            // below match the string table as long as company names and tags do not change between
            // the two exports; the call can also rewrite names and tags.
            var strings = myInstance.PurgeDuplicateStrings();
            ret += "STRUCT BAWSAQ_LISTING_STRUCT\n";
            ret += "\t\tTEXT_LABEL sLongName\n";
            ret += "\t\tTEXT_LABEL sShortName\n";
            ret += "\t\tBOOL bOnlineStock\n\n";
            ret += "\t\tFLOAT fCurrentPrice\n";
            ret += "\t\tFLOAT fLastPriceChange\n";
            ret += "\t\tFLOAT fUniversalPriceModifier\n";
            ret += "\t\tFLOAT fUPMAppliedLastUpdate\n";
            ret += "\t\tINT iVolumeTraded\n";
            ret += "\t\tINT iLogIndexCaret\n\n";

            ret += "\t\tFLOAT fHighValue\n";
            ret += "\t\tFLOAT fLowValue\n\n";

            ret += "\t\tFLOAT fLastPriceChangeInPercent\n\n";

            ret += "\t\tFLOAT LoggedPrices[MAX_STOCK_PRICE_LOG_ENTRIES]\n";// price graph history
            ret += "\t\tINT StatIndex//for online index is in g_" + stockAbbrev + "_OIndexData, for offline g_" + stockAbbrev + "_OfAttribData\n";
            ret += "ENDSTRUCT\n\n";

            ret += "BAWSAQ_LISTING_STRUCT g_" + stockAbbrev + "_Listings[" + stockAbbrev + "_CO_TOTAL_LISTINGS]\n\n\n";

            ret += "//Online stat data\n";
            ret += "STRUCT BAWSAQ_ONLINE_STAT_STUCT\n";
            ret += "\t\tSTATSENUM OnlinePriceStat\n";
            ret += "\t\tSTATSENUM OnlineVolumeUploadStat\n";
            ret += "\t\tSTATSENUM OnlineVolumeDownloadStat\n";

            ret += "\t\tSTATSENUM OnlineCharOwned[3]//mike//frank//trev\n";
            ret += "ENDSTRUCT\n\n";

            // Separate lists give every company its index inside its own group; the position of a
            // company in one of these lists is the StatIndex written for it.
            List<CompanyListing> OnlineListingPointers = new List<CompanyListing>();
            List<CompanyListing> OfflineListingPointers = new List<CompanyListing>();

            foreach (CompanyListing cl in Companies)
            {
                if (cl.bOnline) OnlineListingPointers.Add(cl); else OfflineListingPointers.Add(cl);
            }
            // The online stat array is sized with a literal count taken now, so the header has to
            // be regenerated when companies change online state.
            ret += "BAWSAQ_ONLINE_STAT_STUCT g_" + stockAbbrev + "_OIndexData[" + OnlineListingPointers.Count + "]\n\n\n";

            ret += "STRUCT BAWSAQ_OFFLINE_ATTRIB_STUCT // contains the calculation settings needed for new price generation // only offline companies have this\n";
            ret += "\t\tFLOAT fCurrentInclination//This is the only thing that would need to be saved from this list\n\n";

            ret += "\t\tFLOAT fBearish\n";
            ret += "\t\tFLOAT fBullish\n";
            ret += "\t\tFLOAT fCeiling\n";
            ret += "\t\tFLOAT fFloor\n";
            ret += "\t\tFLOAT fStepCap\n";
            ret += "\t\tFLOAT fNoise\n";
            ret += "ENDSTRUCT\n\n";

            ret += "BAWSAQ_OFFLINE_ATTRIB_STUCT g_" + stockAbbrev + "_OfAttribData[" + OfflineListingPointers.Count + "]\n\n\n";

            ret += "STRUCT BAWSAQ_MODIFIER_STRUCT\n";
            ret += "\tbool bOnline\n";
            ret += "\tSTATSENUM uploadTo\n";
            ret += "\tbool bReadFromProfile//does this modifier read it's value from a profile stat? \n";
            ret += "\tSTATSENUM ProfStatToRead\n";
            ret += "\tBOOL bProfIsFloatType\n";
            ret += "\tINT iPrev\n";
            ret += "\tINT iDelta\n";
            ret += "ENDSTRUCT\n\n";

            ret += "BAWSAQ_MODIFIER_STRUCT g_" + stockAbbrev + "_Modifiers[" + stockAbbrev + "MF_TOTAL_INDICES]\n\n";

            ret += "\t\n\n";
            ret += "PROC BAWSAQ_INTIALISE_LISTS()\n\n";
            ret += "\tINT i = 0\n";
            ret += "\tREPEAT " + stockAbbrev + "_CO_TOTAL_LISTINGS i\n";
            ret += "\t\tg_" + stockAbbrev + "_Listings[i].fLastPriceChange = 0.0\n";
            ret += "\t\tg_" + stockAbbrev + "_Listings[i].iLogIndexCaret = 0\n";
            ret += "\t\tg_" + stockAbbrev + "_Listings[i].iVolumeTraded = 0\n";
            ret += "\t\tg_" + stockAbbrev + "_Listings[i].fHighValue = 0\n";
            // The float is concatenated with C#'s own formatting, which follows the current
            // culture; the attribute values below are written the same way.
            ret += "\t\tg_" + stockAbbrev + "_Listings[i].fLowValue = " + float.MaxValue + "\n";
            ret += "\t\tint j = 0\n";
            ret += "\t\tREPEAT MAX_STOCK_PRICE_LOG_ENTRIES j\n";
            ret += "\t\t\tg_" + stockAbbrev + "_Listings[i].LoggedPrices[j] = 0.0\n";
            ret += "\t\tENDREPEAT\n";
            ret += "\tENDREPEAT\n\n";

            ret += "\ti = 0\n";
            ret += "\tREPEAT " + stockAbbrev + "MF_TOTAL_INDICES i\n";
            ret += "\t\tg_" + stockAbbrev + "_Modifiers[i].bReadFromProfile = FALSE\n";
            ret += "\t\t//g_" + stockAbbrev + "_Modifiers[i].ProfStatToRead = FALSE //unset\n";
            ret += "\tENDREPEAT\n\n";

            foreach (CompanyListing cl in Companies)//create boilerplate for different listing indicies
            {
                // IndexOf on the purged list gives the label number of the company's name; the
                // name is in that list because PurgeDuplicateStrings keeps one entry for each
                // distinct name and tag.
                ret += "\tg_" + stockAbbrev + "_Listings[" + stockAbbrev + "_CO_" + cl.EnumString + "].sLongName =  \"BSS_BSTR_" + strings.IndexOf(cl.Name) + "\"\n";
                ret += "\tg_" + stockAbbrev + "_Listings[" + stockAbbrev + "_CO_" + cl.EnumString + "].sShortName =  \"BSS_BSTR_" + strings.IndexOf(cl.ShortTag) + "\"\n";

                if (cl.bOnline)
                {
                    ret += "\tg_" + stockAbbrev + "_Listings[" + stockAbbrev + "_CO_" + cl.EnumString + "].bOnlineStock = TRUE \n";
                    // No newline is added here; the shared one after the if/else ends the
                    // StatIndex line for both branches.
                    ret += "\tg_" + stockAbbrev + "_Listings[" + stockAbbrev + "_CO_" + cl.EnumString + "].StatIndex = " + OnlineListingPointers.IndexOf(cl) + " ";
                }
                else
                {
                    ret += "\tg_" + stockAbbrev + "_Listings[" + stockAbbrev + "_CO_" + cl.EnumString + "].bOnlineStock = FALSE \n";
                    ret += "\tg_" + stockAbbrev + "_Listings[" + stockAbbrev + "_CO_" + cl.EnumString + "].StatIndex = " + OfflineListingPointers.IndexOf(cl) + " ";//this is VERY IMPORTANT, it shows the offline pointers - the offline one will overwrite this one anyway
                }
                ret += "\n";
            }

            // Position i here is the offline index written into StatIndex above, so attribute slot
            // i belongs to that same company.
            for (int i = 0; i < OfflineListingPointers.Count; ++i)//create boilerplate for different listing multipliers
            {
                ret += "\t//Offline price calculation attribs for " + OfflineListingPointers[i].Name + "\n";
                ret += "\tg_" + stockAbbrev + "_OfAttribData[" + i + "].fBullish \t=  " + OfflineListingPointers[i].bullishness + "\t\n";
                ret += "\tg_" + stockAbbrev + "_OfAttribData[" + i + "].fBearish \t=  " + OfflineListingPointers[i].bearishness + "\t\n";
                ret += "\tg_" + stockAbbrev + "_OfAttribData[" + i + "].fCeiling \t=  " + OfflineListingPointers[i].ceiling + "\t\n";
                ret += "\t\tg_" + stockAbbrev + "_OfAttribData[" + i + "].fFloor = " + OfflineListingPointers[i].floor + "  \n";
                ret += "\t\tg_" + stockAbbrev + "_OfAttribData[" + i + "].fStepCap = " + OfflineListingPointers[i].stepcap + "\n";
                ret += "\t\tg_" + stockAbbrev + "_OfAttribData[" + i + "].fNoise = " + OfflineListingPointers[i].noisiness + " \n";

            }
            ret += "\n";

            // Called for its side effect as well as its result: it rebuilds
            // ModifierXMLMatchingList and ModXMLList, which the loop below indexes in step with
            // XML_Names.
            var XML_Names = GenerateXMLStatNames(false);

            // The three lists have one entry per online stat, in the order GenerateXMLStatNames
            // built them.
            for (int i = 0; i < ModifierXMLMatchingList.Count; ++i)
            {
                // External-enum entries are skipped. GenerateXMLStatNames adds an entry only for a
                // modifier attached to an online company, so every other entry finds such a
                // company and is emitted.
                bool passOver = true;
                if (ModXMLList[i].bExtEnum) passOver = true; else
                {
                    foreach (CompanyListing cl in Companies)
                    {
                        if (cl.bOnline)
                        {
                            if (cl.AttachedModifiers.Contains(ModXMLList[i]))
                            {
                                passOver = false;//online modifier
                                break;
                            }
                        }
                    }
                }

                // The array slot uses the matching-list name, which keeps the _FOR_ form used in
                // the enum, while the assigned stat name is the shortened XML name at the same
                // index.
                if (!passOver)
                {
                    ret += "\tg_" + stockAbbrev + "_Modifiers[" + stockAbbrev + "MF_" + ModifierXMLMatchingList[i] + "].uploadTo \t= \t" + XML_Names[i] + " //" + ModXMLList[i].Name + "\n";
                    ret += "\tg_" + stockAbbrev + "_Modifiers[" + stockAbbrev + "MF_" + ModifierXMLMatchingList[i] + "].bOnline \t= TRUE\t\n";
                }
            }

            // External-enum modifiers attached to at least one offline company are set to read a
            // profile stat; the bool fields print through C#'s ToString as "True" or "False".
            for (int i = 0; i < Modifiers.Count; ++i)
            {
                if (Modifiers[i].bExtEnum)
                {
                    //look for attachment in at least one offline listing
                    bool attached = false;
                    // The search stops at the first offline company found, so one attachment is
                    // enough.
                    foreach (CompanyListing cl in OfflineListingPointers)
                    {
                        if (cl.AttachedModifiers.Contains(Modifiers[i]))
                        {
                            attached = true;
                            break;
                        }
                    }

                    if (attached)
                    {
                        ret += "\tg_" + stockAbbrev + "_Modifiers[" + stockAbbrev + "MF_" + Modifiers[i].GeneratedEnum + "].bReadFromProfile \t= TRUE\t\n";
                        ret += "\tg_" + stockAbbrev + "_Modifiers[" + stockAbbrev + "MF_" + Modifiers[i].GeneratedEnum + "].ProfStatToRead \t= " + Modifiers[i].SpStatsEnumOverride + "\t\n";
                        ret += "\tg_" + stockAbbrev + "_Modifiers[" + stockAbbrev + "MF_" + Modifiers[i].GeneratedEnum + "].bProfIsFloatType \t= " + Modifiers[i].bStatIsFloatProfType + "\t\n";
                    }
                }
            }

            ret += "\n";
            // The price and owned-amount stat names built here use the same EnumString patterns as
            // the XML entries from genOnlineXMLEntries, which keeps both outputs in step.
            for (int i = 0; i < OnlineListingPointers.Count; ++i)
            {
                ret += "\tg_" + stockAbbrev + "_OIndexData[" + i + "].OnlinePriceStat \t=  SM_PRICE_" + OnlineListingPointers[i].EnumString + "\t\n";
                ret += "\t\tg_" + stockAbbrev + "_OIndexData[" + i + "].OnlineCharOwned[0] \t= " + OnlineListingPointers[i].EnumString + "_OW0  //mike\n";
                ret += "\t\tg_" + stockAbbrev + "_OIndexData[" + i + "].OnlineCharOwned[1] \t= " + OnlineListingPointers[i].EnumString + "_OW1 //frank\n";
                ret += "\t\tg_" + stockAbbrev + "_OIndexData[" + i + "].OnlineCharOwned[2] \t= " + OnlineListingPointers[i].EnumString + "_OW2  //trev\n";
            }
            ret += "\n";
            ret += "ENDPROC\n\n";






            // This procedure is written out with an empty body.
            ret += "/// Auto generated calculation of new UPM for each company\n\n";
            ret += "PROC BAWSAQ_GENERATED_APPLY_MODIFIERS_TO_PRICES()\n";
            ret += "ENDPROC\n";
            return ret;
        }

        private static string genStrings()
        {
            return myInstance.Strings();
        }
        /// <summary>
        /// Prefix shared by every generated enum, array and label name below.
        /// </summary>
        const string stockAbbrev = "BS";

        /// <summary>
        /// Writes each purged string under a label numbered from 0 in list order, for example
        /// "[BSS_BSTR_0]" with the first company's name, so the numbers agree with those used in
        /// StructsAndInit.
        /// </summary>
        public string Strings()
        {
            string ret = "\n";

            // Calling the purge again here can rename companies a second time if their names
            // compare equal under the culture rules but differ by ordinal value.
            var strings = myInstance.PurgeDuplicateStrings();
            int i = 0;
            foreach (string s in strings)
            {
                // The post-increment writes the current number and then advances, so labels run 0,
                // 1, 2 and so on.
                ret += "[BSS_BSTR_" + i++ + "]\n";
                ret += s + "\n\n";
            }

            return ret;
        }

        /// <summary>
        /// Collects each company's name and tag in order and keeps only the first of any strings
        /// that compare equal, so the string table has one label per distinct text.
        /// </summary>
        private List<string> PurgeDuplicateStrings()
        {
            List<string> strings = new List<string>();
            // Names and tags share one list, so a tag that equals another company's name shares
            // that company's label.
            foreach (CompanyListing cl in Companies)
            {
                strings.Add(cl.Name);
                strings.Add(cl.ShortTag);
            }

            //remove duplicates
            for (int i = 0; i < strings.Count; ++i)
            {
                // Duplicates of an earlier entry were removed when that entry was the outer one,
                // so matches only occur at later positions and the first occurrence is kept.
                // ["Alpha", "ALP", "Beta", "ALP"] becomes ["Alpha", "ALP", "Beta"].
                for (int j = 0; j < strings.Count; ++j)
                {
                    if (strings[i].CompareTo(strings[j]) == 0)
                    {
                        if (i == j) continue;
                        // If a removed entry sat before i, i steps back so it still points at the
                        // same string.
                        if (i > j)
                        {
                            --i;
                        }
                        // After RemoveAt the next entry moves into slot j, so j steps back to test
                        // it.
                        strings.RemoveAt(j);
                        --j;
                    }
                }
            }

            // CompareTo is culture-sensitive while Contains compares exactly, so a name dropped as
            // a culture-equal duplicate is replaced by the kept entry it matched; each company
            // then has a name and tag present in the list.
            foreach (CompanyListing cl in Companies)
            {
                // The index search runs only when Contains failed, so the kept culture-equal
                // string is the one it finds.
                if (!strings.Contains(cl.Name)) cl.Name = strings[FindFirstNameStringMatchAndReturnIndex(strings, cl)];
                if (!strings.Contains(cl.ShortTag)) cl.ShortTag = strings[FindFirstShortTagStringMatchAndReturnIndex(strings, cl)];
            }

            return strings;
        }

        /// <summary>
        /// Returns the index of the first entry that compares equal to the company's name, or -1 if
        /// none does.
        /// </summary>
        private int FindFirstNameStringMatchAndReturnIndex(List<string> strings, CompanyListing cl)
        {
            foreach (string s in strings)
            {
                if (cl.Name.CompareTo(s) == 0)
                {
                    return strings.IndexOf(s);
                }
            }
            return -1;
        }

        /// <summary>
        /// Same search for the short tag.
        /// </summary>
        private int FindFirstShortTagStringMatchAndReturnIndex(List<string> strings, CompanyListing cl)
        {
            foreach (string s in strings)
            {
                if (cl.ShortTag.CompareTo(s) == 0)
                {
                    return strings.IndexOf(s);
                }
            }
            return -1;
        }
        /// <summary>
        /// Builds XML stat entries: one int modifier stat for each entry of the XML name list that
        /// is not an external enum, then one float price stat and three int owned-amount stats for
        /// each online company.
        /// </summary>
        private string genOnlineXMLEntries()
        {
            string ret = "";
            // This call refreshes ModXMLIsOverrideList, which the loop below indexes in step with
            // the returned names.
            var XMLNames = GenerateXMLStatNames(false);

            ret += "\n<!-- ONLINE STOCK MARKET STATS - modifiers  -->\n\n";
            for (int i = 0; i < XMLNames.Count; ++i)
            {
                // Entries flagged as external enums refer to stats defined elsewhere, so no new
                // stat is declared for them.
                if (!ModXMLIsOverrideList[i])
                {
                    ret += "<stat Name=\"" + XMLNames[i] + "\"          Type=\"int\"      Group=\"7\"  SaveCategory=\"0\" Default=\"0\" online=\"false\"   profile=\"true\" FlushPriority=\"0\" ServerAuthoritative=\"false\" telemetry=\"false\" community=\"false\" OmitTimestamp=\"false\"  UserData=\"STAT_FLAG_NEVER_SHOW\"  Owner=\"script\" Comment=\"Stock Modifier\" />\r\n";
                }
            }

            ret += "\n<!-- ONLINE STOCK MARKET STATS - prices  -->\n\n";
            foreach (CompanyListing cl in Companies)
            {
                if (cl.bOnline)
                {
                    // The price stat name is "SM_PRICE_" plus the company enum, the same name
                    // StructsAndInit assigns to the online price field.
                    ret += "<stat Name=\"SM_PRICE_" + cl.EnumString + "\"               Type=\"float\"    Group=\"7\"  SaveCategory=\"0\" Default=\"0\" online=\"false\"   profile=\"false\" FlushPriority=\"0\" ServerAuthoritative=\"false\" telemetry=\"false\" community=\"true\" UserData=\"STAT_FLAG_NEVER_SHOW\"  Owner=\"script\" Comment=\"Comunity stat\" />\r\n";
                }
            }

            ret += "\n<!-- ONLINE STOCK MARKET STATS - volumes  -->\n\n";

            ret += "\n<!-- ONLINE STOCK MARKET STATS - owned amounts  -->\n\n";
            foreach (CompanyListing cl in Companies)
            {
                if (cl.bOnline)
                {
                    // The three owned-amount stats for a company differ only in their _OW0, _OW1
                    // and _OW2 suffixes, the same names StructsAndInit assigns.
                    ret += "<stat Name=\"" + cl.EnumString + "_OW0\"               Type=\"int\"      Group=\"7\"  SaveCategory=\"0\" Default=\"0\" online=\"false\"   profile=\"true\" FlushPriority=\"0\" ServerAuthoritative=\"false\" telemetry=\"false\" community=\"false\" UserData=\"STAT_FLAG_NEVER_SHOW\"  Owner=\"script\" Comment=\"Stock market volume data\" />\r\n";
                    ret += "<stat Name=\"" + cl.EnumString + "_OW1\"               Type=\"int\"      Group=\"7\"  SaveCategory=\"0\" Default=\"0\" online=\"false\"   profile=\"true\" FlushPriority=\"0\" ServerAuthoritative=\"false\" telemetry=\"false\" community=\"false\" UserData=\"STAT_FLAG_NEVER_SHOW\"  Owner=\"script\" Comment=\"Stock market volume data\" />\r\n";
                    ret += "<stat Name=\"" + cl.EnumString + "_OW2\"               Type=\"int\"      Group=\"7\"  SaveCategory=\"0\" Default=\"0\" online=\"false\"   profile=\"true\" FlushPriority=\"0\" ServerAuthoritative=\"false\" telemetry=\"false\" community=\"false\" UserData=\"STAT_FLAG_NEVER_SHOW\"  Owner=\"script\" Comment=\"Stock market volume data\" />\r\n";
                }
            }
            return ret;
        }

        /// <summary>
        /// Index-aligned with the names from GenerateXMLStatNames: the modifier behind each stat
        /// name.
        /// </summary>
        public List<ModifierListing> ModXMLList = null;
        /// <summary>
        /// Index-aligned too: whether the entry at that index stands for an external enum.
        /// </summary>
        public List<bool> ModXMLIsOverrideList = null;

        public static List<string> getGenerateXMLStatNames(bool withcomments)
        {
            return myInstance.GenerateXMLStatNames(withcomments);
        }
        
        /// <summary>
        /// Builds one stat name for each online use of a modifier and refills the three parallel
        /// member lists in the same order. Modifiers form the outer loop and companies the inner
        /// one, so entries are grouped by modifier in Modifiers order. Names are then shortened to
        /// at most 16 characters, unless they are external enums, and finally made distinct with
        /// numeric suffixes.
        /// </summary>
        public List<string> GenerateXMLStatNames(bool withcomments)
        {
            List<string> XMLNames = new List<string>();
            List<string> XMLNamesComments = new List<string>();
            List<ModifierListing> SharedEntriesAlreadyAdded = new List<ModifierListing>();

            // The member lists are replaced at each call, so callers must read them straight after
            // this method returns.
            ModifierXMLMatchingList = new List<string>();
            ModXMLList = new List<ModifierListing>();
            ModXMLIsOverrideList = new List<bool>();

            foreach (ModifierListing ml in Modifiers)
            {
                foreach (CompanyListing cl in Companies)
                {
                    // Only attachments on online companies produce stats; offline ones are ignored
                    // here.
                    if (cl.AttachedModifiers.Contains(ml) && cl.bOnline)
                    {
                        if (ml.bShared)
                        {
                            // A shared modifier yields a single entry, for the first online
                            // company found, however many online companies use it.
                            if (!SharedEntriesAlreadyAdded.Contains(ml))
                            {
                                ModXMLIsOverrideList.Add(ml.bExtEnum);
                                if (ml.bExtEnum)
                                {
                                    XMLNames.Add(ml.SpStatsEnumOverride);
                                    ModifierXMLMatchingList.Add(ml.SpStatsEnumOverride);
                                    ModXMLList.Add(ml);
                                }
                                else
                                {
                                    if (!withcomments)
                                    {
                                        XMLNames.Add(ml.GeneratedEnum);
                                        ModifierXMLMatchingList.Add(ml.GeneratedEnum);
                                        ModXMLList.Add(ml);
                                    }
                                    else
                                    {
                                        XMLNames.Add(ml.GeneratedEnum);
                                        XMLNamesComments.Add(" // online mod " + ml.Name + " (" + ml.GeneratedEnum + ")");
                                        ModifierXMLMatchingList.Add(ml.GeneratedEnum);
                                        ModXMLList.Add(ml);
                                    }
                                }
                                SharedEntriesAlreadyAdded.Add(ml);
                            }
                        }
                        else
                        {
                            // An unshared modifier yields one entry per online company that uses
                            // it.
                            ModXMLIsOverrideList.Add(ml.bExtEnum);
                            if (!withcomments)
                            {
                                // The XML name joins enum and company enum directly, while the
                                // matching name has "_FOR_" between them. "BSM_OIL" on "BSU_ACM"
                                // gives "BSM_OILBSU_ACM" here (later cut to "OILBSU_ACM") and
                                // "BSM_OIL_FOR_BSU_ACM" in the matching list.
                                XMLNames.Add(ml.GeneratedEnum + cl.EnumString);
                                ModifierXMLMatchingList.Add(ml.GeneratedEnum + "_FOR_" + cl.EnumString);
                                ModXMLList.Add(ml);
                            }
                            else
                            {
                                XMLNames.Add(ml.GeneratedEnum + cl.EnumString);
                                XMLNamesComments.Add(" // online mod for " + cl.Name + " : " + ml.Name + " (" + ml.GeneratedEnum + ")");
                                ModifierXMLMatchingList.Add(ml.GeneratedEnum + "_FOR_" + cl.EnumString);
                                ModXMLList.Add(ml);
                            }
                        }
                    }
                }
            }
            //strip BSS_BSTR_ and BSM_ from non-override entries
            for (int i = 0; i < XMLNames.Count; ++i)
            {
                // The test uses the modifier's flag, so an unshared external-enum modifier, whose
                // name was built from its generated enum, is left unshortened as well.
                if (!ModXMLList[i].bExtEnum) //only strip if this isn't an override to an external enum
                {
                    // Both prefixes are removed wherever they occur in the name, not only at its
                    // start.
                    XMLNames[i] = XMLNames[i].Replace("BSS_BSTR_", "");
                    XMLNames[i] = XMLNames[i].Replace("BSM_", "");
                    // Shortening goes in stages, each only while the name exceeds 16 characters:
                    // drop capital vowels, then collapse runs of repeated letters, then truncate.
                    // "GLOBALSHIPPINGRATE" (18) loses its vowels to become "GLBLSHPPNGRT" (12) and
                    // stops there.
                    if (XMLNames[i].Length > 16)
                    {
                        XMLNames[i] = XMLNames[i].Replace("A", "");
                        XMLNames[i] = XMLNames[i].Replace("E", "");
                        XMLNames[i] = XMLNames[i].Replace("I", "");
                        XMLNames[i] = XMLNames[i].Replace("O", "");
                        XMLNames[i] = XMLNames[i].Replace("U", "");

                        if (XMLNames[i].Length > 16)
                        {
                            //remove double letters
                            char[] chars = XMLNames[i].ToCharArray();
                            // Each character equal to the one after it is blanked and the blanks
                            // are removed, so a run keeps only its last letter: "PP" becomes "P"
                            // and "SSS" becomes "S".
                            for (int j = 1; j < XMLNames[i].Length; ++j)
                            {
                                if (XMLNames[i][j] == XMLNames[i][j - 1])
                                {
                                    chars[j - 1] = ' ';
                                }
                            }
                            XMLNames[i] = new string(chars);
                            XMLNames[i] = XMLNames[i].Replace(" ", "");
                            if (XMLNames[i].Length > 16)
                            {
                                // Remove(16) keeps the first 16 characters.
                                XMLNames[i] = XMLNames[i].Remove(16);
                            }
                        }
                    }
                }
            }

            //check for duplicates
            int errorcount = 0;

            // Each outer entry gives its later equal entries, and any earlier ones still equal,
            // suffixes counting up from 1. Three "OILPRC" names become "OILPRC", "OILPRC1" and
            // "OILPRC2". The suffixes are added after shortening, so a 16-character name can grow
            // past 16.
            for (int xmln = 0; xmln < XMLNames.Count; ++xmln)
            {
                // The counter restarts for each outer entry, so suffixes count duplicates of that
                // one name.
                errorcount = 0;
                for (int xmln2 = 0; xmln2 < XMLNames.Count; ++xmln2)
                {
                    if (xmln == xmln2) continue;
                    if (XMLNames[xmln].CompareTo(XMLNames[xmln2]) == 0)
                    {
                        XMLNames[xmln2] += (++errorcount);
                    }
                }
            }

            return XMLNames;
        }

        /// <summary>
        /// Describes one attachment; modindex must be the modifier's position in
        /// cl.AttachedModifiers, since the interpretation is read at that same index.
        /// </summary>
        private string genCoModInfo(CompanyListing cl, ModifierListing ml, int modindex)
        {
            string ret = "";
            ret += "\tModifier name: " + ml.Name + "\n";
            if (ml.bShared) ret += "\t\tShared state: SHARED // it is not split for each company that uses it.\n"; else ret += "\t\tShared state: NOT SHARED // it is cloned between each company that uses it.\n";

            if (ml.bShared) ret += "\t\tEnum: " + ml.GeneratedEnum + "\n"; else ret += "\t\tEnum: " + ml.GeneratedEnum + "_FOR_" + cl.EnumString + "\n";//DUPS CAN HAPPEN HERE because of cloning between companies

            // Interpretation codes: 0 falls back to the modifier's own bInterpretation, 1 and 2
            // force positive and negative; any other value adds no interpretation line.
            if (cl.AttachedModifierInterpretations[modindex] == 0)
            {
                if (ml.bInterpretation) ret += "\t\tInterpretation of this modifier by " + cl.Name + " is POSITIVE, not overridden. \n"; else ret += "\t\tInterpretation of this modifier by " + cl.Name + " is NEGATIVE, not overridden.\n";
            }
            else if (cl.AttachedModifierInterpretations[modindex] == 1)
            {
                ret += "\t\tInterpretation of this modifier  is overridden to POSITIVE by " + cl.Name + "\n";
            }
            else if (cl.AttachedModifierInterpretations[modindex] == 2)
            {
                ret += "\t\tInterpretation of this modifier is overridden to NEGATIVE by " + cl.Name + "\n";
            }

            // Scaling is printed with C#'s default float formatting.
            ret += "\t\tScaling value : " + ml.fApplicationScale + ";\n ";

            ret += "\n";
            return ret;
        }

        /// <summary>
        /// Plain-text report: each company with its modifiers and competitors, then the list of XML
        /// stat names.
        /// </summary>
        private string genSystemDocument()
        {
            genOnlineXMLEntries(); //this does the actual generation of the statmodifiers and also cuts off names if too long
            // Lines here end in "\r\n", unlike the script exports, which use "\n".
            string ret = "Company list showing which modifiers affect each company,\r\nand which competitors each company has.\r\n\r\n";
            foreach (CompanyListing cl in Companies)
            {
                if (cl.bOnline)
                {
                    ret += "Online (BAWSAQ) Company: " + cl.Name + "\t(" + cl.EnumString + ") :  " + "\r\n";
                }
                else
                {
                    ret += "Offline (LCN) Company: " + cl.Name + "\t(" + cl.EnumString + ") :  " + "\r\n";
                }
                ret += "\tModifiers:\r\n";
                for(int i = 0;i < cl.AttachedModifiers.Count;++i)
                {
                    ModifierListing ml = cl.AttachedModifiers[i];
                    ret += "\t\t";
                    // The sign follows the same 0/1/2 rule as genCoModInfo: "(+)" for positive,
                    // "(-)" for negative.
                    if (cl.AttachedModifierInterpretations[i] == 0)
                    {
                        if (ml.bInterpretation) ret += " (+)"; else ret += " (-)";
                    }
                    else if (cl.AttachedModifierInterpretations[i] == 1)
                    {
                        ret += " (+)";
                    }
                    else if (cl.AttachedModifierInterpretations[i] == 2)
                    {
                        ret += " (-)";
                   }
                    // Unshared modifiers are shown with the per-company "_FOR_" enum, matching the
                    // modifier enum entries.
                    if (ml.bShared)
                    {
                        ret += ml.Name + " (" + ml.GeneratedEnum + ")  " + "\r\n";
                    }
                    else
                    {
                        ret += ml.Name + " (" + ml.GeneratedEnum + "_FOR_" + cl.EnumString + ")  " + "\r\n";
                    }
                }
                ret += "\tCompetitors:\r\n";
                for (int i = 0; i < cl.Competitors.Count; ++i)
                {
                    ret += "\t\t" + cl.Competitors[i].Name + " \t\t(" + cl.Competitors[i].EnumString + ")  " + "\r\n";
                }
                ret += "\r\n";
            }

            ret += "\r\nThe following list shows the xml stat modifier names and how they relate to the system enums.\r\n\r\n";

            // This rebuilds the names, so they appear shortened and made distinct, one per line,
            // in the modifier-then-company order of GenerateXMLStatNames.
            foreach (string s in getGenerateXMLStatNames(true))
            {
                ret += s + "\r\n";
            }
            
            return ret;
        }

        /// <summary>
        /// Per-modifier summary: shared ones are classed by whether their users are online, offline
        /// or both, and unshared ones show how many copies exist and how many of those are online.
        /// </summary>
        private string genModifierInfo()
        {
            string ret = "\r\n";
            foreach (ModifierListing ml in Modifiers)
            {
                if (ml.bShared)
                {
                    //count number of companies using this modifier
                    int count = 0;
                    int onlinecount = 0;
                    // Counts companies rather than attachments, so a modifier attached twice to
                    // one company still counts once.
                    foreach (CompanyListing cl in Companies)
                    {
                        if (cl.AttachedModifiers.Contains(ml))
                        {
                            ++count;
                            if (cl.bOnline) ++onlinecount;
                        }
                    }
                    // A shared modifier used by 3 companies, one of them online, reads "both
                    // offline and online, 3 uses"; one with no users falls into the offline-only
                    // wording with 0 uses.
                    if (onlinecount > 0)
                    {
                        if (onlinecount == count)
                        {
                            ret += ml.Name + " : SHARED stock, online only, " + count + " uses \r\n";
                        }
                        else
                        {
                            ret += ml.Name + " : SHARED stock, both offline and online, " + count + " uses \r\n";
                        }
                    }
                    else
                    {
                        ret += ml.Name + " : SHARED stock, offline only, " + count + " uses \r\n";
                    }
                    ret += "\t\r\n";
                }
                else
                {
                    int count = 0;
                    int onlinecount = 0;
                    foreach (CompanyListing cl in Companies)
                    {
                        if (cl.AttachedModifiers.Contains(ml))
                        {
                            ++count;
                            if (cl.bOnline) ++onlinecount;
                        }
                    }
                    // An unshared modifier attached to 2 offline and 1 online company reads "SPLIT
                    // 3 times, 1 in online stocks".
                    ret += ml.Name + " : SPLIT " + count + " times, " + onlinecount + " in online stocks\r\n";
                    ret += "\t\r\n";
                }
            }
            return ret;
        }

        /// <summary>
        /// Lists, for each online company with attachments, the stat name and sign of each
        /// modifier, then an attribute table of online companies and finally every stored name with
        /// its tag.
        /// </summary>
        private string genOnlineStatAssociations()
        {
            string ret = "\nModifiers belonging to each price listing by listing\nInterpretation of each modifier is denoted in the brackets\n\n\n";
            foreach (CompanyListing cl in Companies)
            {
                if (cl.bOnline && cl.AttachedModifiers.Count > 0)
                {
                    ret += cl.EnumString + "_PRICE\n";
                    foreach (ModifierListing ml in cl.AttachedModifiers)
                    {
                        // Attachments to modifiers no longer in Modifiers are left out of the
                        // list.
                        if (Modifiers.Contains(ml))
                        {
                            ret += "\t";
                            
                            // IndexOf returns the first slot, so if one modifier is attached twice
                            // both lines use the first slot's interpretation.
                            int index = cl.AttachedModifiers.IndexOf(ml);                 
                            bool interpretation = false;
                            // A positive code is 1 for positive or 2 for negative; 0 or a negative
                            // code falls back to the modifier's own bInterpretation.
                            if (cl.AttachedModifierInterpretations[index] > 0)
                            {
                                if (cl.AttachedModifierInterpretations[index] == 1)
                                {
                                    interpretation = true;
                                }
                            }
                            else
                            {
                                if (ml.bInterpretation)
                                {
                                    interpretation = true;
                                }
                            }

                            if (interpretation)
                            {
                                ret += " (+) ";
                            }
                            else
                            {
                                ret += " (-) ";
                            }

                            if (ml.bExtEnum)
                            {
                                ret += ml.SpStatsEnumOverride;
                            }
                            else
                            {
                                if (ml.bShared)
                                {
                                    ret += ml.GeneratedEnum;
                                }
                                else
                                {
                                    // Unshared names here join the enum with the company's
                                    // ShortTag, whereas GenerateXMLStatNames joins it with
                                    // EnumString, so the two outputs spell these names
                                    // differently.
                                    ret += ml.GeneratedEnum + cl.ShortTag;
                                }
                            }
                            ret += "\n";
                        }
                    }
                    ret += "\n";
                }
            }

            // The table rows follow the header's order: bullishness before bearishness.
            ret += "\n\n\nThe following are the attributes for each of the price listings in csv form\n\n\n\n";
            ret += "PriceListing,Bullishness,Bearishness,Ceiling,Floor,Stepcap,Noisiness\n";

            foreach (CompanyListing cl in Companies)
            {
                if (cl.bOnline)
                {
                    ret += cl.ShortTag + "_PRICE" + ", " + cl.bullishness + ", " + cl.bearishness + ", " + cl.ceiling + ", " + cl.floor + ", " + cl.stepcap + ", " + cl.noisiness + "\n";
                }
            }

            ret += "\r\n\r\n\r\n\r\n";

            foreach (CompanyListing cl in Companies)
            {
                // nameraw is printed, so commas in names appear as '|'.
                ret += cl.nameraw + " : " + cl.ShortTag + "\n";
            }
            return ret;
        }
        /// <param name="isOnline">Null - both, true/false - only for the conditional</param>
        private string generateCsvForAnalytics(bool? isOnline)
        {
            var outString = new StringBuilder();

            // Where compares the nullable flag with each company's bool: null keeps every company,
            // true only online ones and false only offline ones. The query runs when the loop
            // below enumerates it.
            var filteredCompanies = Companies.Where(company => isOnline == null || company.bOnline == isOnline);

            // The output is tab-separated; AppendFormat treats braces as format items, and this
            // header has none.
            outString.AppendFormat("Company\t" //company name
                + "SM_ +\t" //+ modifiers
                + "SM_ -\t" //- modifiers
                + "Misc +\t" //+ non-stat reliant modifiers
                + "Misc -\t" //- non-stat reliant modifiers
                + "Bearishness" + "\t"  //ovrl. price trend
                + "Bullishness" + "\t" //ovrl. price trend
                + "Ceiling" + "\t" //bounds
                + "Floor" + "\t" //bounds
                + "StepCap" + "\t"
                + "Noisiness" + "\t" //inc var
                + "IDV" + "\t"//initial inclination values. remaining constants
                + "IPHV" + "\t"//initial inclination values. remaining constants
                + "ISAV" + "\t"//initial inclination values. remaining constants
                + "IABS" + "\t"//initial inclination values. remaining constants
                + "IFBB" + "\t"//initial inclination values. remaining constants
                + "ICBB" + "\r\n"); //initial inclination values. remaining constants
            foreach (var filteredCompany in filteredCompanies)
            {
                // The header puts bearishness before bullishness, and the arguments follow that
                // order; positions {1} to {4} are the four modifier groups.
                outString.AppendFormat("{0}\t" //company name
                    + "{1}\t" //+ modifiers
                    + "{2}\t" //- modifiers
                    + "{3}\t" //+ non-stat reliant modifiers
                    + "{4}\t" //- non-stat reliant modifiers
                    + "{5}" + "\t"  //ovrl. price trend. int price trend
                    + "{6}" + "\t" //ovrl. price trend
                    + "{7}" + "\t" //bounds
                    + "{8}" + "\t" //bounds
                    + "{9}" + "\t"//floorroof
                    + "{10}" + "\t" //inc var
                    + "{11}" + "\t"//initial inclination values. remaining constants
                    + "{12}" + "\t"//initial inclination values. remaining constants
                    + "{13}" + "\t"//initial inclination values. remaining constants
                    + "{14}" + "\t"//initial inclination values. remaining constants
                    + "{15}" + "\t"//initial inclination values. remaining constants
                    + "{16}" + "\r\n",//initial inclination values. remaining constants
                    filteredCompany.EnumString,
                    generateModiferList(filteredCompany, false, true),
                    generateModiferList(filteredCompany, false, false),
                    generateModiferList(filteredCompany, true, true),
                    generateModiferList(filteredCompany, true, false),
                    filteredCompany.bearishness,
                    filteredCompany.bullishness,
                    filteredCompany.ceiling,
                    filteredCompany.floor,
                    filteredCompany.stepcap,
                    filteredCompany.noisiness,
                    filteredCompany.IDV,
                    filteredCompany.IPHV,
                    filteredCompany.ISAV,
                    filteredCompany.IABS,
                    filteredCompany.IFBB,
                    filteredCompany.ICBB
                    );
            }

            // An empty filter leaves only the header row.
            return outString.ToString();
        }

        /// <summary>
        /// Returns one quoted, comma-joined list of stat names for the company's attached modifiers
        /// whose bExtEnum equals isExisting and whose own bInterpretation equals isPositive; the
        /// per-company interpretation codes are not read here.
        /// </summary>
        private static string generateModiferList(MarketData.CompanyListing company, bool isExisting, bool isPositive)
        {
            var items = company.AttachedModifiers;
            if (items.Any())
            {
                // Despite its name, this holds the negative group as well when isPositive is
                // false.
                var positive = items.Where(m => (m.bExtEnum == isExisting && m.bInterpretation == isPositive));
                if (!positive.Any()) return "";
                // The StringBuilder starts with a quote and each name adds a trailing comma; two
                // names give "\"A,B,\"" before trimming.
                var freeze = positive.Aggregate(new StringBuilder("\""), (sb, nextModifier) => sb.AppendFormat("{0},", extractModifierStatName(nextModifier, company.ShortTag)));
                // TrimEnd removes the last comma and the closing quote is added, giving "\"A,B\"";
                // a group with no matches has already returned an empty string.
                var modString = freeze.ToString().TrimEnd(',') + "\"";

                return modString;
            }
            
            return "";
        }
        /// <summary>
        /// Builds a modifier's stat name for the analytics table.
        /// </summary>
        private static string extractModifierStatName(MarketData.ModifierListing modifier, string companyTag)
        {
            // A blank override falls back to the generated enum minus its first three characters
            // (the length of "SM_"), plus the tag for unshared modifiers: "BSM_OIL" gives "_OIL",
            // or "_OILACM" with tag "ACM". The enum must be at least three characters or Substring
            // throws.
            return string.IsNullOrWhiteSpace(modifier.SpStatsEnumOverride) ? (modifier.bShared ? modifier.GeneratedEnum.Substring("SM_".Length) : modifier.GeneratedEnum.Substring("SM_".Length) + companyTag) : modifier.SpStatsEnumOverride;
        }

        /// <summary>
        /// Report of companies with fewer than three modifiers, a count of modifier binds by kind,
        /// modifiers ordered by copy count, unattached modifiers and those the script must update.
        /// </summary>
        private string genWarningInfo()
        {
            string ret = "\r\n";
            ret += "Companies with few modifiers (<3): " + "\r\n";
            ret += "\r\n";
            foreach(CompanyListing cl in Companies)
            {
                if (cl.AttachedModifiers.Count < 3)
                {
                    ret += cl.Name + " : " + cl.AttachedModifiers.Count;
                    ret += "\r\n";
                }
            }
            ret += "\r\n";
            ret += "\r\n";
            ret += "\r\n";

            // Each attachment lands in exactly one of these three lists, so the unused-modifier
            // check below finds exactly the modifiers attached to no company.
            List<ModifierListing> FixedOnlineListings = new List<ModifierListing>();
            List<ModifierListing> XMLUploadedSharedListings = new List<ModifierListing>();
            List<ModifierListing> ExternallyConnectedModifiers = new List<ModifierListing>();
            foreach (CompanyListing cl in Companies)
            {
                foreach (ModifierListing ml in cl.AttachedModifiers)
                {
                    // External-enum modifiers are recorded once each and skip the online/offline
                    // sorting.
                    if (ml.bExtEnum)
                    {
                        if (!ExternallyConnectedModifiers.Contains(ml)) ExternallyConnectedModifiers.Add(ml);
                        continue;
                    }
                    // A shared modifier ends up in exactly one list: an online use moves it into
                    // the uploaded list and takes it out of the fixed one, and later offline uses
                    // no longer add it back.
                    if (ml.bShared)
                    {
                        if (cl.bOnline)
                        {
                            if (!XMLUploadedSharedListings.Contains(ml))
                            {
                                if (FixedOnlineListings.Contains(ml)) FixedOnlineListings.Remove(ml);
                                XMLUploadedSharedListings.Add(ml);
                            }
                        }
                        else
                        {
                            if (!XMLUploadedSharedListings.Contains(ml))
                            {
                                if (!FixedOnlineListings.Contains(ml)) FixedOnlineListings.Add(ml);
                            }
                        }
                    }
                    else
                    {
                        // Unshared modifiers are added once per attachment, repeats included,
                        // which is what the copy count below relies on.
                        if (cl.bOnline)
                        {
                            XMLUploadedSharedListings.Add(ml);
                        }
                        else FixedOnlineListings.Add(ml);
                    }
                }
            }
            

            // Counts are list sizes, so shared modifiers count once and unshared ones count per
            // attachment.
            ret += "Modifier ratio, online vs offline vs existing stat binds (excluding unbound) : " + "\r\n";
            ret += "\r\n";
            ret += XMLUploadedSharedListings.Count + " vs " + FixedOnlineListings.Count + " vs " + ExternallyConnectedModifiers.Count;
            ret += "\r\n";
            ret += "\r\n";
            ret += "\r\n";


            Dictionary<ModifierListing, int> mostsplit = new Dictionary<ModifierListing, int>();
            
            foreach (ModifierListing ml in Modifiers)
            {
                
                // Only unshared, non-external modifiers get a copy count; one attached to 2 online
                // and 1 offline company appears twice in one list and once in the other, giving 3.
                if (!ml.bShared && !ml.bExtEnum)
                {
                    int clcount = 0;
                    foreach (ModifierListing xmlm in XMLUploadedSharedListings)
                    {
                        if (ml == xmlm)
                        {
                            ++clcount;
                        }
                    }
                    foreach (ModifierListing xmlm in FixedOnlineListings)
                    {
                        if (ml == xmlm)
                        {
                            ++clcount;
                        }
                    }
                    // Modifiers with no attachments still get an entry with count 0.
                    mostsplit.Add(ml, clcount);
                }
            }

            // OrderByDescending is a stable sort, so modifiers with equal counts keep their
            // Modifiers order.
            List<ModifierListing> orderedsplit = mostsplit.Keys.OrderByDescending(k => mostsplit[k]).ToList();

            ret += "Modifiers by most split : " + "\r\n";
            ret += "\r\n";
            foreach (ModifierListing m in orderedsplit)
            {
                ret += m.Name + " : " + mostsplit[m] + " times ";
                // The tag is added when at least one copy is on an online company.
                if (XMLUploadedSharedListings.Contains(m)) ret += "(Online)";
                ret += "\r\n";
                foreach (CompanyListing cl in Companies)
                {
                    if (cl.AttachedModifiers.Contains(m))
                    {
                        if (cl.bOnline)
                        {
                            ret += "\t- In online listing : " + cl.Name + "\r\n";
                        }
                        else
                        {
                            ret += "\t- In offline listing : " + cl.Name + "\r\n";
                        }
                    }
                }
            }
            ret += "\r\n";
            ret += "\r\n";
            ret += "\r\n";
            ret += "Unnused modifiers : " + "\r\n";
            ret += "\r\n";
            //non-functional modifiers
            foreach (ModifierListing ml in Modifiers)
            {
                // A modifier found in none of the lists has no attachment on any company.
                if (!XMLUploadedSharedListings.Contains(ml) && !FixedOnlineListings.Contains(ml) && !ExternallyConnectedModifiers.Contains(ml))
                {
                    ret += ml.Name + "\r\n";
                }
            }

            ret += "Modifiers that must be script incremented : " + "\r\n";
            ret += "\r\n";
            //modifiers that have to be increment by the script!
            foreach (ModifierListing ml in Modifiers)
            {
                // Attached non-external modifiers, shared or not, are listed here.
                if ((XMLUploadedSharedListings.Contains(ml) || FixedOnlineListings.Contains(ml)) && !ExternallyConnectedModifiers.Contains(ml))
                {
                    ret += ml.Name + " : a -> " + ml.GeneratedEnum + " : " ;
                    if (ml.bShared) ret += "(SHARED)";
                    ret += "\r\n";
                }
            }

            return ret;
        }

        /// <summary>
        /// Comma-separated overview; the last column is the inverse of bShared, true meaning the
        /// modifier is split per company.
        /// </summary>
        private string genOverviewCsv()
        {
            string ret = "Modifier name,Enum Base,Used by companies,split,\r\n";
            foreach (ModifierListing ml in Modifiers)
            {
                ret += ml.Name + ",";
                ret += ml.GeneratedEnum + ",";

                int count = 0;
                foreach (CompanyListing cl in Companies)
                {
                    if (cl.AttachedModifiers.Contains(ml))
                    {
                        count++;
                    }
                }
                ret += count + ",";
                if (ml.bShared)
                {
                    ret += "false,";
                }
                else
                {
                    ret += "true,";
                }

                ret += "\r\n";
            }
            return ret;
        }

        /// <summary>
        /// One modifier entry; it sorts by display name through IComparable.
        /// </summary>
        public class ModifierListing : IComparable
        {
            public string Name = null;
            public string GeneratedEnum = null;
            /// <summary>
            /// Shared means one enum and stat for every company using it; unshared means one copy
            /// per company, named with a "_FOR_" suffix.
            /// </summary>
            public bool bShared = true;
            /// <summary>
            /// Default sign of the modifier, used wherever a company's interpretation code is 0.
            /// </summary>
            public bool bInterpretation = true;
            public float fApplicationScale = 1.0f;
            public bool bAutoGenEnum = false;
            /// <summary>
            /// When set, the modifier is bound to the stat named in SpStatsEnumOverride instead of
            /// a generated one.
            /// </summary>
            public bool bExtEnum = false;
            public string SpStatsEnumOverride = null;
            /// <summary>
            /// Written as the bProfIsFloatType value in the init procedure and saved in the last
            /// save-file section.
            /// </summary>
            public bool bStatIsFloatProfType = false;

            public override string ToString()
            {
                return Name;
            }

            int IComparable.CompareTo(object obj)
            {
                // Compares display names with the culture-sensitive string comparison; a null
                // argument or null Name throws.
                return this.ToString().CompareTo(obj.ToString());
            }
        }
        

        #region save/load

        /// <summary>
        /// Writes one value per line, each ending in a comma, in fixed sections: counts, strings,
        /// bools, attachments, floats, sharing, interpretations, signs, competitors, external
        /// enums, comments, then a stats block and a profile-type block behind marker lines. Load
        /// reads the same sequence by position, so a section added or reordered here must change
        /// there too.
        /// </summary>
        private void Save(string p)
        {
            // The StreamWriter constructor creates or overwrites the file at p.
            StreamWriter writer = new StreamWriter(p);

            // The two counts come first because Load needs them to know how many entries each
            // later section holds.
            writer.WriteLine(Companies.Count + ",");
            writer.WriteLine(Modifiers.Count + ",");

            // With no data only the two counts are written; Load reads that file and ends with
            // both lists empty.
            if (Companies.Count == 0 && Modifiers.Count == 0)
            {
                writer.Close();//no companies, no modifiers
                return;
            }

            foreach (CompanyListing acl in Companies)// STRINGS \\
            {
                // Commas are stripped from ShortTag and EnumString so they cannot break the
                // comma-separated file. Name needs no stripping: nameraw holds '|' in place of ','.
                acl.Name.Replace(",","");
                // nameraw is written because it already holds '|' where the name has commas.
                writer.WriteLine(acl.nameraw + ",");

                // The stripped tag is assigned back, so the listing in memory loses its commas as
                // well.
                acl.ShortTag = acl.ShortTag.Replace(",", "");
                writer.WriteLine(acl.ShortTag + ",");

                acl.EnumString = acl.EnumString.Replace(",", "");
                writer.WriteLine(acl.EnumString + ",");
            }

            foreach (ModifierListing aml in Modifiers)
            {
                // Modifier names have no '|' form, so their commas are removed from memory and
                // file alike.
                aml.Name = aml.Name.Replace(",", "");
                writer.WriteLine(aml.Name + ",");

                aml.GeneratedEnum = aml.GeneratedEnum.Replace(",", "");
                writer.WriteLine(aml.GeneratedEnum + ",");

            }

            foreach (CompanyListing acl in Companies)//BOOLS \\
            {
                writer.WriteLine(acl.bAutoGenEnum + ",");
                writer.WriteLine(acl.bOnline + ",");
            }
            foreach (ModifierListing aml in Modifiers)
            {
                writer.WriteLine(aml.bAutoGenEnum + ",");
            }

            // Each company writes its attachment count and then each attached modifier's index in
            // Modifiers, so Load can rebuild the references.
            foreach (CompanyListing acl in Companies)//ARRAYS \\
            {
                writer.WriteLine(acl.AttachedModifiers.Count + ",");
                foreach (ModifierListing aml in acl.AttachedModifiers)
                {
                    writer.WriteLine(Modifiers.IndexOf(aml) + ",");
                }
            }
            
            foreach (CompanyListing acl in Companies)//FLOATS \\
            {
                // Floats are written with the current culture's formatting, and Load parses them
                // the same way.
                writer.WriteLine(acl.fStartingPrice + ",");
                writer.WriteLine(acl.fStartingSensitivity + ",");
            }
            foreach (ModifierListing aml in Modifiers)
            {
                writer.WriteLine(aml.fApplicationScale + ",");
            }
            
            foreach (ModifierListing aml in Modifiers)//BOOLS \\
            {
                writer.WriteLine(aml.bShared + ",");
            }
            
            // No count is written for interpretations: Load reuses the attachment counts from
            // above, so this list must be as long as AttachedModifiers.
            foreach (CompanyListing acl in Companies)//ARRAYS \\
            {
                foreach (int iv in acl.AttachedModifierInterpretations)
                {
                    writer.WriteLine(iv + ",");
                }
            }

            foreach (ModifierListing aml in Modifiers)//BOOLS \\
            {
                writer.WriteLine(aml.bInterpretation + ",");
            }
            // The same count-then-indices layout as the attachments, with indices into Companies.
            foreach (CompanyListing acl in Companies)//ARRAYS \\
            {
                writer.WriteLine(acl.Competitors.Count + ",");
                foreach (CompanyListing acl_c in acl.Competitors)
                {
                    writer.WriteLine(Companies.IndexOf(acl_c) + ",");
                }
            }

            foreach (ModifierListing aml in Modifiers)//BOOLS \\
            {
                writer.WriteLine(aml.bExtEnum + ",");
                // Each external flag is followed by its override name.
                writer.WriteLine(aml.SpStatsEnumOverride + ",");
            }
            
            foreach (CompanyListing acl in Companies)//Comments \\
            {
                if (acl.comment != null)
                {
                    // The index line ends with ':' and the text line with ','; once Load removes
                    // newlines they form one token such as "3:a-b c", which Load splits on ':'.
                    writer.WriteLine(Companies.IndexOf(acl) + ":");
                    writer.WriteLine(acl.comment + ",");
                }
            }
            
            // Load scans the comment tokens until it meets this marker.
            writer.WriteLine("!SYS!STATSEC!BEGIN!,");
            // Values inside the stats block are separated by ':' and the block contains no comma,
            // so Load gets all companies' twelve values as one token.
            foreach (CompanyListing acl in Companies)
            {
                writer.Write(acl.bearishness);
                writer.Write(":");
                writer.Write(acl.bullishness);
                writer.Write(":");
                writer.Write(acl.ceiling);
                writer.Write(":");
                writer.Write(acl.floor);
                writer.Write(":");
                writer.Write(acl.stepcap);
                writer.Write(":");
                writer.Write(acl.noisiness);
                writer.Write(":");
                writer.Write(acl.IDV);
                writer.Write(":");
                writer.Write(acl.IPHV);
                writer.Write(":");
                writer.Write(acl.ISAV);
                writer.Write(":");
                writer.Write(acl.IABS);
                writer.Write(":");
                writer.Write(acl.IFBB);
                writer.Write(":");
                writer.Write(acl.ICBB);
                // With no comma after the last company, this stats token also swallows the next
                // marker line, so its split pieces end with the marker text.
                writer.Write(":\n");//new entries must use a new line
            }

            // This marker lands inside the stats token described above, which is where Load finds
            // it.
            writer.WriteLine("!SYS!PROFFSPEC!BEGIN!,");
            foreach (ModifierListing aml in Modifiers)//BOOLS \\
            {
                writer.WriteLine(aml.bStatIsFloatProfType + ",");
            }


            // Close flushes the buffered text to the file.
            writer.Close();
        }

        /// <summary>
        /// Reads the save file written by Save. Newlines, tabs and carriage returns are removed, so
        /// the file becomes one comma-separated token stream; names and tags keep their spaces,
        /// while enums, stat enum overrides and comments lose theirs. Doubled commas are collapsed
        /// before the split, so an empty field produces no token and every later field shifts one
        /// place.
        /// </summary>
        private void Load(string p)
        {
            // int, float and bool parsing below throws on malformed tokens; the lists are cleared
            // only after both counts parse, so a failure later on leaves them partly loaded.
            StreamReader reader = new StreamReader(p);

            string entire = reader.ReadToEnd();
            reader.Close();

            // Tabs and carriage returns become newlines, and all newlines are then removed, so
            // tabs inside names vanish while spaces stay.
            entire = entire.Replace('\t', '\n');
            entire = entire.Replace('\r', '\n');
            // This runs before the newlines are removed, so it joins only commas already adjacent
            // on one line; a field left empty on its own line still becomes an empty token once
            // the newlines go. Replace also works in one pass, so ",,," becomes ",,".
            entire = entire.Replace(",,", ",");
            entire = entire.Replace("\n", "");

            // A trailing comma leaves an empty last token.
            string[] splits = entire.Split(',');

            int i = 0;

            // A file from an empty model reads as "0,0," and splits into "0", "0" and an empty
            // token; that passes this check and ends with both lists cleared.
            if (splits.Length < 3)
            {
                return;
            }
            int compSize = int.Parse(splits[i]);
            ++i;
            int modeSize = int.Parse(splits[i]);
            ++i;

            // From here on the file replaces the in-memory data instead of merging with it.
            Companies.Clear();
            Modifiers.Clear();

            for (int j = 0; j < compSize; ++j)  // STRINGS \\
            {
                CompanyListing newCL = new CompanyListing();
                newCL.Name = splits[i];
                ++i;
                newCL.ShortTag = splits[i];
                ++i;
                // Spaces are removed from enum strings but kept in names and tags.
                newCL.EnumString = splits[i].Replace(" ", "");
                ++i;
                Companies.Add(newCL);
            }
            for (int j = 0; j < modeSize; ++j)
            {
                ModifierListing newML = new ModifierListing();
                newML.Name = splits[i];
                ++i;
                newML.GeneratedEnum = splits[i].Replace(" ", "");
                ++i;
                Modifiers.Add(newML);
            }

            for (int j = 0; j < compSize; ++j)  // BOOLS \\
            {
                Companies[j].bAutoGenEnum = bool.Parse(splits[i]);
                ++i;
                Companies[j].bOnline = bool.Parse(splits[i]);
                ++i;
            }
            for (int j = 0; j < modeSize; ++j)
            {
                Modifiers[j].bAutoGenEnum = bool.Parse(splits[i]);
                ++i;
            }

            // Indices are resolved against the modifiers just loaded, so the modifier section must
            // come before this one.
            for (int j = 0; j < compSize; ++j)  // AttachedModifiers \\
            {
                int attmods = int.Parse(splits[i]);
                ++i;

                for (int k = 0; k < attmods; ++k)
                {
                    int refer = int.Parse(splits[i]);
                    ++i;
                    Companies[j].AttachedModifiers.Add(Modifiers[refer]);
                    // A placeholder 0 keeps the interpretation list parallel until the real codes
                    // are read further down.
                    Companies[j].AttachedModifierInterpretations.Add(0);
                }
            }
            
            for (int j = 0; j < compSize; ++j)  // FLOATS \\
            {
                Companies[j].fStartingPrice = float.Parse(splits[i]);
                ++i;
                Companies[j].fStartingSensitivity = float.Parse(splits[i]);
                ++i;
            }

            for (int j = 0; j < modeSize; ++j)
            {
                Modifiers[j].fApplicationScale = float.Parse(splits[i]);
                ++i;
            }

            for (int j = 0; j < modeSize; ++j)  // BOOLS \\
            {
                Modifiers[j].bShared = bool.Parse(splits[i]);
                ++i;
            }

            // Reads one code per attachment, using the counts already loaded, in the order Save
            // wrote them.
            for (int j = 0; j < compSize; ++j)  // AttachedModifiers \\
            {
                foreach (ModifierListing curmod in Companies[j].AttachedModifiers)
                {
                    // IndexOf returns the first slot, so if a company has the same modifier
                    // attached twice, both codes are written to that first slot and the second
                    // slot keeps its 0.
                    int smod_i = Companies[j].AttachedModifiers.IndexOf(curmod);
                    int int_val = int.Parse(splits[i]);
                    ++i;

                    Companies[j].AttachedModifierInterpretations[smod_i] = int_val;
                }
            }

            for (int j = 0; j < modeSize; ++j)  // BOOLS \\
            {
                Modifiers[j].bInterpretation = bool.Parse(splits[i]);
                ++i;
            }

            // Competitors refer to companies by index, so every company must already be loaded.
            for (int j = 0; j < compSize; ++j)  // Competitors \\
            {
                int attmods = int.Parse(splits[i]);
                ++i;

                for (int k = 0; k < attmods; ++k)
                {
                    int refer = int.Parse(splits[i]);
                    ++i;
                    Companies[j].Competitors.Add(Companies[refer]);
                }
            }

            // The external-enum section is read only when more than two tokens per modifier
            // remain; with 3 modifiers more than 6 must be left, otherwise reading goes straight
            // on to comments.
            if ((splits.Length - i) > Modifiers.Count * 2)
            {
                for (int j = 0; j < modeSize; ++j)  // bExtStatEnum \\
                {
                    Modifiers[j].bExtEnum = bool.Parse(splits[i]);
                    ++i;
                    Modifiers[j].SpStatsEnumOverride = splits[i].Replace(" ", "");
                    ++i;
                }
            }
            // Each token up to the stats marker is treated as a comment; a token whose first ':'
            // piece is not an integer is skipped.
            while (i != splits.Length)
            {
                if (splits[i].Contains("!SYS!STATSEC!BEGIN!"))
                {
                    break;
                }
                string[] comsplits = splits[i].Split(':');
                int index = -1;
                if (int.TryParse(comsplits[0], out index))
                {
                    // Spaces, which stand for commas and colons in a saved comment, are removed
                    // before SetComment runs, so a saved "a-b c" comes back as "a-bc".
                    Companies[index].SetComment(comsplits[1].Replace(" ", ""));
                }
                ++i;
            }
            

            // A file without a stats section keeps the constructor defaults for those fields.
            if (i >= splits.Length)
            {
                return; // RETURN - end of file
            }

            if (splits[i].Contains("!SYS!STATSEC!BEGIN!"))
            {
                ++i;
                // The whole stats block is one token, so it is split on ':' here.
                string[] spsplits = splits[i].Split(':');
                for (int j = 0; j < compSize; ++j)  // stats \\
                {
                    // Six values per company give 6 × compSize pieces plus the trailing one, so
                    // more pieces than that means twelve per company; with 2 companies a
                    // twelve-value block gives 25 pieces, more than 13.
                    bool twelvevalues = spsplits.Length > (6 * compSize + 1);
                    // mult is the offset of company j's first value: j × 12 or j × 6.
                    int mult = twelvevalues ? j * 12 : j * 6;

                    // Read in the order Save writes them: bearishness first, then bullishness.
                    Companies[j].bearishness = float.Parse(spsplits[0 + mult]);
                    Companies[j].bullishness = float.Parse(spsplits[1 + mult]);
                    Companies[j].ceiling = float.Parse(spsplits[2 + mult]);
                    Companies[j].floor = float.Parse(spsplits[3 + mult]);
                    Companies[j].stepcap = float.Parse(spsplits[4 + mult]);
                    Companies[j].noisiness = float.Parse(spsplits[5 + mult]);
                    if (twelvevalues)
                    {
                        Companies[j].IDV = float.Parse(spsplits[6 + mult]);
                        Companies[j].IPHV = float.Parse(spsplits[7 + mult]);
                        Companies[j].ISAV = float.Parse(spsplits[8 + mult]);
                        Companies[j].IABS = float.Parse(spsplits[9 + mult]);
                        Companies[j].IFBB = float.Parse(spsplits[10 + mult]);
                        Companies[j].ICBB = float.Parse(spsplits[11 + mult]);
                    }
                }
            }
            // i was not advanced past the stats token, and that token ends with this marker, so
            // the test finds it there and the profile-type flags follow.
            if (splits[i].Contains("!SYS!PROFFSPEC!BEGIN!"))
            {
                ++i;
                for (int j = 0; j < modeSize; ++j)
                {
                    Modifiers[j].bStatIsFloatProfType = bool.Parse(splits[i]);
                    ++i;
                }
            }
        }

        /// <summary>
        /// Writes the script header. The company enum comes first, then the modifier enum, whose
        /// duplicate renaming must run before the struct and init code reuses GeneratedEnum values.
        /// </summary>
        internal static void OutputHeaders(string file)
        {
            StreamWriter s = new StreamWriter(file);
            s.Write("///Automatically generated header.\n\n");
            s.Write("USING \"stats_enums.sch\"\n\n");
            s.Write("/// List of company enums.\n\n");
            // Company enum lines, ending with the total count used to size the listings array.
            s.Write(genScriptCompanyList());
            s.Write("\n");
            s.Write("///List of modifier enums.\n\n");
            // This call can rename duplicate modifier enums and show a warning box before anything
            // else is written.
            s.Write(genScriptModfierList());
            s.Write("\n");
            s.Write("/// Initialisation and modifier update functionality.\n\n");
            // Struct definitions, arrays and the init procedure, which refer to the enum entries
            // written above.
            s.Write(genStructsAndInit());
            s.Close();
        }

        /// <summary>
        /// Writes the numbered string table whose labels the init procedure refers to.
        /// </summary>
        internal static void OutputStrings(string file)
        {
            StreamWriter s = new StreamWriter(file);
            s.Write(genStrings());
            s.Close();
        }

        #endregion

        /// <summary>
        /// Writes the XML stat entries; the file is created only when an instance exists.
        /// </summary>
        internal static void OutputOnlineModifiers(string p)
        {
            if (myInstance == null) return;
            StreamWriter s = new StreamWriter(p);
            s.Write(myInstance.genOnlineXMLEntries());
            s.Close();
        }

        /// <summary>
        /// Writes the company and modifier overview report.
        /// </summary>
        internal static void OutPutOverviewDocument(string p)
        {
            if (myInstance == null) return;
            StreamWriter s = new StreamWriter(p);
            s.Write(myInstance.genSystemDocument());
            s.Close();
        }

        /// <summary>
        /// Writes the per-modifier summary report.
        /// </summary>
        internal static void OutPutMethodDocument(string p)
        {
            if (myInstance == null) return;
            StreamWriter s = new StreamWriter(p);
            s.Write(myInstance.genModifierInfo());
            s.Close();
        }

        /// <summary>
        /// Writes the online stat associations report and attribute tables.
        /// </summary>
        internal static void OutPutNewMethodDocument(string p)
        {
            if (myInstance == null) return;
            StreamWriter s = new StreamWriter(p);
            s.Write(myInstance.genOnlineStatAssociations());
            s.Close();
        }

        /// <summary>
        /// Writes the warnings report.
        /// </summary>
        internal static void OutPutWarningDocument(string p)
        {
            if (myInstance == null) return;
            StreamWriter s = new StreamWriter(p);
            s.Write(myInstance.genWarningInfo());
            s.Close();
        }

        /// <summary>
        /// Writes the comma-separated modifier overview.
        /// </summary>
        internal static void OutputOverviewCsv(string p)
        {
            if (myInstance == null) return;
            StreamWriter s = new StreamWriter(p);
            s.Write(myInstance.genOverviewCsv());
            s.Close();
        }

        /// <summary>
        /// The using block disposes the writer, which flushes and closes the file even if writing
        /// throws.
        /// </summary>
        internal static void OutputCsvForAnalytics_Online(string p)
        {
            if (myInstance == null) return;
            using(StreamWriter s = new StreamWriter(p))
            {
                s.Write(myInstance.generateCsvForAnalytics(true));
            }
        }

        internal static void OutputCsvForAnalytics_Offline(string p)
        {
            if (myInstance == null) return;
            using (StreamWriter s = new StreamWriter(p))
            {
                s.Write(myInstance.generateCsvForAnalytics(false));
            }
        }

        internal static void OutputCsvForAnalytics_Both(string p)
        {
            if (myInstance == null) return;
            using (StreamWriter s = new StreamWriter(p))
            {
                s.Write(myInstance.generateCsvForAnalytics(null));
            }
        }
    }
}
