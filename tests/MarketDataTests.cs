/*
 * Exercises MarketData's static model through the same calls MainWindow makes. Market.Reset
 * empties the shared lists, Market.Build fills them with a fixed set of companies and modifiers,
 * and Market.Snapshot renders every stored field as text so two model states can be compared as
 * strings. The model is static and OutputTests also builds it, so each test starts with Build or
 * Reset rather than relying on earlier state. The tests cover a save and load round trip, a file
 * too short to load, removals that cascade into other listings, and when enums are regenerated.
 */
using System;
using System.IO;
using System.Linq;
using Stockstar;
using Xunit;
using Company = Stockstar.MarketData.CompanyListing;
using Modifier = Stockstar.MarketData.ModifierListing;

namespace Tests
{
    // Builds models through MarketData's entry points, as MainWindow and its editors do.
    internal static class Market
    {
        /// <summary>
        /// Start runs before the lists are cleared, so they start empty whatever Start puts in
        /// them.
        /// </summary>
        internal static void Reset()
        {
            MarketData.Start();
            MarketData.getCompanyList.Clear();
            MarketData.getModifierList.Clear();
        }

        internal static Company AddCompany(string name, string tag, string enumString, bool online)
        {
            // AddCompany returns the index of the new listing, whose default values are then
            // overwritten.
            Company c = MarketData.getCompanyList[MarketData.AddCompany()];
            c.Name = name;
            c.ShortTag = tag;
            c.EnumString = enumString;
            c.bOnline = online;
            return c;
        }

        internal static Modifier AddModifier(string name, string enumString, bool shared, bool positive)
        {
            Modifier m = MarketData.getModifierList[MarketData.AddModifier()];
            m.Name = name;
            m.GeneratedEnum = enumString;
            m.bShared = shared;
            m.bInterpretation = positive;
            return m;
        }

        /// <summary>
        /// Both lists are appended together so they stay parallel, just as attach_Click does.
        /// </summary>
        internal static void Attach(Company c, Modifier m, int interpretation)
        {
            c.AttachedModifiers.Add(m);
            c.AttachedModifierInterpretations.Add(interpretation);
        }

        // Two online companies and an offline one; a shared, a split, an external and an unused modifier.
        internal static void Build()
        {
            Reset();
            // Gamma has the same tag as Alpha, and it is the only offline company.
            Company alpha = AddCompany("Alpha Co", "ALP", "ALPHA", true);
            Company beta = AddCompany("Beta", "BET", "BETA", true);
            Company gamma = AddCompany("Gamma", "ALP", "GAMMA", false);
            Modifier rain = AddModifier("Rain", "BSM_RN", true, true);
            // Because this modifier is not shared, it is the split one, and its long name
            // exercises enum and stat-name shortening.
            Modifier jams = AddModifier("Traffic Jams In The Long Tunnel", "BSM_TRAFFICJAMSINTHELONGTUNNEL", false, false);
            Modifier kills = AddModifier("Kills", "BSM_KLLS", true, true);
            AddModifier("Idle", "BSM_DL", true, true);
            // Kills is the external modifier: it reads the existing SP_KILLS stat as a float.
            kills.bExtEnum = true;
            kills.SpStatsEnumOverride = "SP_KILLS";
            kills.bStatIsFloatProfType = true;
            Attach(alpha, rain, 0);
            Attach(alpha, jams, 1);
            // Interpretations 0, 1 and 2 are spread over the attachments, so each value appears in
            // the outputs.
            Attach(beta, rain, 2);
            Attach(beta, jams, 0);
            Attach(beta, kills, 0);
            Attach(gamma, jams, 0);
            Attach(gamma, kills, 2);
            alpha.Competitors.Add(beta);
            gamma.Competitors.Add(alpha);
            gamma.bullishness = 2.5f;
            gamma.bearishness = 0.5f;
            gamma.ceiling = 900f;
            gamma.floor = 2f;
            gamma.stepcap = 4f;
            gamma.noisiness = 0.25f;
        }

        // Everything Save writes, one line a listing.
        internal static string Snapshot()
        {
            // Modifiers and competitors are written as list indices rather than objects, so a
            // model rebuilt by LoadData compares equal. An attachment is written as
            // "modifierIndex:interpretation", and the name comes from nameraw.
            var companies = MarketData.getCompanyList;
            var modifiers = MarketData.getModifierList;
            return string.Join("\n", companies.Select(c => string.Join("|", c.nameraw, c.ShortTag, c.EnumString, c.bAutoGenEnum, c.bOnline, c.comment,
                    c.bullishness, c.bearishness, c.ceiling, c.floor, c.stepcap, c.noisiness, c.IDV, c.IPHV, c.ISAV, c.IABS, c.IFBB, c.ICBB,
                    string.Join(",", c.AttachedModifiers.Select((m, i) => modifiers.IndexOf(m) + ":" + c.AttachedModifierInterpretations[i])),
                    string.Join(",", c.Competitors.Select(o => companies.IndexOf(o)))))
                .Concat(modifiers.Select(m => string.Join("|", m.Name, m.GeneratedEnum, m.bAutoGenEnum, m.bShared, m.bInterpretation,
                    m.fApplicationScale, m.bExtEnum, m.SpStatsEnumOverride ?? "", m.bStatIsFloatProfType))));
        }
    }

    public class MarketDataTests : IDisposable
    {
        /// <summary>
        /// GetTempFileName creates an empty file. xUnit builds a new instance for each test, so
        /// every test gets its own file.
        /// </summary>
        private readonly string file = Path.GetTempFileName();

        public void Dispose()
        {
            File.Delete(file);
        }

        [Fact]
        public void SaveAndLoadBringTheModelBack()
        {
            Market.Build();
            Company alpha = MarketData.getCompanyList[0];
            // A comma inside the tag is checked across the round trip: it reloads as "A B".
            alpha.ShortTag = "A, B";
            alpha.bAutoGenEnum = true;
            MarketData.GenerateCompanyEnum(alpha);
            alpha.SetComment("good stock, cheap: buy");
            alpha.IDV = 0.9f;
            alpha.ICBB = 0.03f;
            Modifier rain = MarketData.getModifierList[0];
            rain.bAutoGenEnum = true;
            rain.fApplicationScale = 1.5f;
            MarketData.GenerateModifierEnum(rain);

            MarketData.SaveData(file);
            // Enums and comments alone lose their spaces on load.
            string saved = Market.Snapshot().Replace("BSU_LPH C", "BSU_LPHC").Replace("good-stock -cheap -buy", "good-stock-cheap-buy");
            Market.Reset();
            MarketData.LoadData(file);

            Assert.Equal(saved, Market.Snapshot());
            Assert.Equal("Alpha Co", MarketData.getCompanyList[0].Name);
            Assert.Equal("Traffic Jams In The Long Tunnel", MarketData.getModifierList[1].Name);
            Assert.Equal("A B", MarketData.getCompanyList[0].ShortTag);
            Assert.Equal("BSU_LPHC", MarketData.getCompanyList[0].EnumString);
            Assert.Equal("good-stock-cheap-buy", MarketData.getCompanyList[0].comment);
            Assert.Equal(2.5f, MarketData.getCompanyList[2].bullishness);
            Assert.Equal(0.5f, MarketData.getCompanyList[2].bearishness);
        }

        [Fact]
        public void AFileTooShortLeavesTheModelAsItWas()
        {
            Market.Build();
            string before = Market.Snapshot();
            // This file holds only a count and a comma, which is not enough for LoadData to
            // replace the model.
            File.WriteAllText(file, "1,\r\n");
            MarketData.LoadData(file);
            Assert.Equal(before, Market.Snapshot());
        }

        [Fact]
        public void RemovingACompanyTakesItOutOfEveryCompetitorList()
        {
            Market.Build();
            Company alpha = MarketData.getCompanyList[0];
            Company beta = MarketData.getCompanyList[1];
            Company gamma = MarketData.getCompanyList[2];
            // With three companies present, the new listing is appended at index 3.
            Assert.Equal(3, MarketData.AddCompany());
            Company added = MarketData.getCompanyList[3];
            Assert.Equal(new[] { "Default", "DEF", "BSS_DEF" }, new[] { added.Name, added.ShortTag, added.EnumString });
            added.Competitors.Add(alpha);

            // Removing Alpha also removes it from Gamma's and the new company's competitor lists,
            // and the remaining companies keep their order.
            MarketData.RemoveCompany(0);

            Assert.Equal(new[] { beta, gamma, added }, MarketData.getCompanyList);
            Assert.Empty(gamma.Competitors);
            Assert.Empty(added.Competitors);
            Assert.False(MarketData.IsCompanyValid(alpha));
            Assert.True(MarketData.IsCompanyValid(beta));
        }

        [Fact]
        public void RemovingAModifierDetachesItEverywhereWithItsInterpretation()
        {
            Market.Build();
            Company alpha = MarketData.getCompanyList[0];
            Modifier rain = MarketData.getModifierList[0];
            Modifier jams = MarketData.getModifierList[1];
            // Alpha now holds Rain twice, with interpretations 0 and 1. Afterwards only Jams with
            // its own 1 remains, so every entry for Rain goes, along with its interpretation.
            Market.Attach(alpha, rain, 1);
            Modifier added = MarketData.getModifierList[MarketData.AddModifier()];
            Assert.Equal(new[] { "Default", "BSM_DEF" }, new[] { added.Name, added.GeneratedEnum });

            MarketData.RemoveModifier(rain);

            Assert.Equal(new[] { jams }, alpha.AttachedModifiers);
            Assert.Equal(new[] { 1 }, alpha.AttachedModifierInterpretations);
            Company beta = MarketData.getCompanyList[1];
            // With Rain gone, Kills moves from modifier index 2 to index 1.
            Assert.Equal(new[] { jams, MarketData.getModifierList[1] }, beta.AttachedModifiers);
            Assert.Equal(new[] { 0, 0 }, beta.AttachedModifierInterpretations);
            Assert.DoesNotContain(rain, MarketData.getModifierList);
            Assert.False(MarketData.IsModifierValid(rain));
        }

        [Fact]
        public void EnumsAreGeneratedOnlyWhenAutoIsOn()
        {
            Market.Build();
            Company alpha = MarketData.getCompanyList[0];
            Modifier jams = MarketData.getModifierList[1];
            // With auto off, both enums stay as Build set them.
            MarketData.GenerateCompanyEnum(alpha);
            MarketData.GenerateModifierEnum(jams);
            Assert.Equal("ALPHA", alpha.EnumString);
            Assert.Equal("BSM_TRAFFICJAMSINTHELONGTUNNEL", jams.GeneratedEnum);

            alpha.bAutoGenEnum = true;
            jams.bAutoGenEnum = true;
            MarketData.GenerateCompanyEnum(alpha);
            MarketData.GenerateModifierEnum(jams);
            // With auto on, "Alpha Co" gives "BSU_LPH C" and the tunnel name loses its vowels, as
            // these strings show.
            Assert.Equal("BSU_LPH C", alpha.EnumString);
            Assert.Equal("BSM_TRFFC JMS N TH LNG TNNL", jams.GeneratedEnum);
        }
    }
}
