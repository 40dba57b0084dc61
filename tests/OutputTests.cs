/*
 * Checks each writer on the Output menu against the fixed model from Market.Build, which the
 * constructor rebuilds so every test starts from the same lists. Write passes a temporary path to
 * a writer and splits the file on CRLF or LF, so a trailing newline appears as a final empty
 * string. The header test calls the generating methods directly and checks selected lines. The
 * other tests compare whole line lists or ordered subsets of the written files.
 */
using System;
using System.IO;
using System.Linq;
using Stockstar;
using Xunit;

namespace Tests
{
    // Each writer of the Output menu, on Market.Build's model, read back from the file it writes.
    public class OutputTests : IDisposable
    {
        private readonly string file = Path.GetTempFileName();

        public OutputTests()
        {
            Market.Build();
        }

        public void Dispose()
        {
            File.Delete(file);
        }

        private string[] Write(Action<string> writer)
        {
            writer(file);
            // Splitting on both line endings lets the same asserts hold whichever ending a writer
            // uses.
            return File.ReadAllText(file).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
        }

        [Fact]
        public void ScriptHeaderListsCompaniesStatIndicesAttributesAndUploads()
        {
            // OutputHeaders may show a WPF message box, which Mono cannot load: its parts that run here.
            string[] companies = MarketData.genScriptCompanyList().Split('\n');
            Assert.Equal(new[] { "\t\tBS_CO_ALPHA,// Alpha Co// Online", "\t\tBS_CO_BETA,// Beta// Online", "\t\tBS_CO_GAMMA,// Gamma// Offline", "\t\tBS_CO_TOTAL_LISTINGS" },
                companies.Skip(1).Take(4));

            string[] init = MarketData.genStructsAndInit().Split('\n');
            // Two online companies and one offline company give array sizes of 2 and 1.
            Assert.Contains("BAWSAQ_ONLINE_STAT_STUCT g_BS_OIndexData[2]", init);
            Assert.Contains("BAWSAQ_OFFLINE_ATTRIB_STUCT g_BS_OfAttribData[1]", init);
            Assert.Contains("\tg_BS_Listings[BS_CO_BETA].StatIndex = 1 ", init);
            Assert.Contains("\tg_BS_Listings[BS_CO_GAMMA].bOnlineStock = FALSE ", init);
            // Gamma's StatIndex counts within the offline array, while Beta is 1 among the online
            // ones.
            Assert.Contains("\tg_BS_Listings[BS_CO_GAMMA].StatIndex = 0 ", init);
            // Gamma's short name uses the same label as Alpha's tag ALP, matching the string table
            // below.
            Assert.Contains("\tg_BS_Listings[BS_CO_GAMMA].sShortName =  \"BSS_BSTR_1\"", init);
            Assert.Contains("\tg_BS_OfAttribData[0].fBullish \t=  2.5\t", init);
            Assert.Contains("\tg_BS_OfAttribData[0].fBearish \t=  0.5\t", init);
            Assert.Contains("\t\tg_BS_OfAttribData[0].fNoise = 0.25 ", init);
            // Shared Rain gets one upload line, split Jams gets one per online company with a 1
            // suffix on the second name to keep it unique, and external Kills gets none.
            Assert.Equal(new[]
            {
                "\tg_BS_Modifiers[BSMF_BSM_RN].uploadTo \t= \tRN //Rain",
                "\tg_BS_Modifiers[BSMF_BSM_TRAFFICJAMSINTHELONGTUNNEL_FOR_ALPHA].uploadTo \t= \tTRFCJMSNTHLNGTNL //Traffic Jams In The Long Tunnel",
                "\tg_BS_Modifiers[BSMF_BSM_TRAFFICJAMSINTHELONGTUNNEL_FOR_BETA].uploadTo \t= \tTRFCJMSNTHLNGTNL1 //Traffic Jams In The Long Tunnel",
            }, init.Where(l => l.Contains(".uploadTo")));
            Assert.Contains("\tg_BS_Modifiers[BSMF_BSM_KLLS].ProfStatToRead \t= SP_KILLS\t", init);
            Assert.Contains("\tg_BS_Modifiers[BSMF_BSM_KLLS].bProfIsFloatType \t= True\t", init);
        }

        [Fact]
        public void StringTableHasOneLabelForEachDistinctNameAndTag()
        {
            string[] lines = Write(MarketData.OutputStrings);
            // ALP is written once although both Alpha and Gamma use it, and each label is followed
            // by its text and a blank line.
            Assert.Equal(new[] { "", "[BSS_BSTR_0]", "Alpha Co", "", "[BSS_BSTR_1]", "ALP", "", "[BSS_BSTR_2]", "Beta", "",
                "[BSS_BSTR_3]", "BET", "", "[BSS_BSTR_4]", "Gamma", "", "" }, lines);
        }

        [Fact]
        public void OnlineStatXmlHasAStatForEachOnlineUseWithShortUniqueNames()
        {
            string[] names = Write(MarketData.OutputOnlineModifiers)
                .Where(l => l.StartsWith("<stat Name=\""))
                .Select(l => l.Split('"')[1]).ToArray();
            // The external modifier uses its existing stat, and the split one gets a stat per online company.
            Assert.Equal(new[] { "RN", "TRFCJMSNTHLNGTNL", "TRFCJMSNTHLNGTNL1", "SM_PRICE_ALPHA", "SM_PRICE_BETA",
                "ALPHA_OW0", "ALPHA_OW1", "ALPHA_OW2", "BETA_OW0", "BETA_OW1", "BETA_OW2" }, names);
        }

        [Fact]
        public void DocumentsDescribeCompaniesModifiersStatsAndWarnings()
        {
            string[] overview = Write(MarketData.OutPutOverviewDocument);
            Assert.Contains("Online (BAWSAQ) Company: Beta\t(BETA) :  ", overview);
            Assert.Contains("\t\t (-)Rain (BSM_RN)  ", overview);
            Assert.Contains("\t\t (+)Traffic Jams In The Long Tunnel (BSM_TRAFFICJAMSINTHELONGTUNNEL_FOR_ALPHA)  ", overview);
            Assert.Contains("Offline (LCN) Company: Gamma\t(GAMMA) :  ", overview);
            Assert.Contains("\t\t (-)Kills (BSM_KLLS)  ", overview);
            Assert.Contains("\t\tAlpha Co \t\t(ALPHA)  ", overview);
            // The document ends with the stat names, one per line.
            Assert.Equal(new[] { "RN", "TRFCJMSNTHLNGTNL", "TRFCJMSNTHLNGTNL1", "SP_KILLS", "" }, overview.Skip(overview.Length - 5));

            string[] method = Write(MarketData.OutPutMethodDocument);
            Assert.Equal(new[]
            {
                "Rain : SHARED stock, online only, 2 uses ",
                "Traffic Jams In The Long Tunnel : SPLIT 3 times, 2 in online stocks",
                "Kills : SHARED stock, both offline and online, 2 uses ",
                "Idle : SHARED stock, offline only, 0 uses ",
            }, method.Where(l => l.Contains(" : ")));

            string[] associations = Write(MarketData.OutPutNewMethodDocument);
            int beta = Array.IndexOf(associations, "BETA_PRICE");
            // The lines under BETA_PRICE follow Beta's attachment order: Rain, Jams, then Kills.
            Assert.Equal(new[] { "\t (-) BSM_RN", "\t (-) BSM_TRAFFICJAMSINTHELONGTUNNELBET", "\t (+) SP_KILLS", "" }, associations.Skip(beta + 1).Take(4));
            // Offline Gamma gets no PRICE block.
            Assert.DoesNotContain("GAMMA_PRICE", associations);
            Assert.Contains("ALP_PRICE, 1, 1, 1000, 3.5, 3.5, 0.1", associations);
            Assert.Contains("Gamma : ALP", associations);

            string[] warnings = Write(MarketData.OutPutWarningDocument);
            Assert.Equal(new[] { "Alpha Co : 2", "Gamma : 2" }, warnings.Skip(3).Take(2));
            Assert.Contains("3 vs 1 vs 1", warnings);
            Assert.Contains("Traffic Jams In The Long Tunnel : 3 times (Online)", warnings);
            Assert.Contains("\t- In offline listing : Gamma", warnings);
            Assert.Equal("Idle", warnings[Array.IndexOf(warnings, "Unnused modifiers : ") + 2]);
            Assert.Equal(new[] { "Rain : a -> BSM_RN : (SHARED)", "Traffic Jams In The Long Tunnel : a -> BSM_TRAFFICJAMSINTHELONGTUNNEL : " },
                warnings.Where(l => l.Contains(" : a -> ")));
        }

        [Fact]
        public void CsvsListModifiersAndFilterCompaniesForAnalytics()
        {
            Assert.Equal(new[]
            {
                "Modifier name,Enum Base,Used by companies,split,",
                "Rain,BSM_RN,2,false,",
                "Traffic Jams In The Long Tunnel,BSM_TRAFFICJAMSINTHELONGTUNNEL,3,true,",
                "Kills,BSM_KLLS,2,false,",
                "Idle,BSM_DL,0,false,",
                "",
            }, Write(MarketData.OutputOverviewCsv));

            string[] both = Write(MarketData.OutputCsvForAnalytics_Both);
            Assert.StartsWith("Company\tSM_ +\tSM_ -\tMisc +\tMisc -\tBearishness\tBullishness\t", both[0]);
            // The six values after Gamma's Build numbers are the ones AddCompany gave it, since
            // Build never sets them.
            Assert.Equal("GAMMA\t\t\"_TRAFFICJAMSINTHELONGTUNNELALP\"\t\"SP_KILLS\"\t\t0.5\t2.5\t900\t2\t4\t0.25\t0.995\t0.66\t0.33\t0.02\t0.01\t0.01", both[3]);
            Assert.Equal(new[] { "ALPHA", "BETA", "GAMMA" }, both.Skip(1).Take(3).Select(l => l.Split('\t')[0]));
            Assert.Equal(new[] { "ALPHA", "BETA" }, Write(MarketData.OutputCsvForAnalytics_Online).Skip(1).Where(l => l != "").Select(l => l.Split('\t')[0]));
            // The offline file is the shared header line plus Gamma's row only.
            Assert.Equal(new[] { both[0], both[3], "" }, Write(MarketData.OutputCsvForAnalytics_Offline));
        }
    }
}
