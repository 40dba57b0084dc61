namespace Stockstar {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Threading;
    
    
    /// <summary>
    /// Simulator
    /// </summary>
    public class Simulator : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        private const int LogSteps = 168;
        
        private bool bPlayingSimulation = false;
        
        private MainWindow parent;
        
        private byte[] ColorData;
        
        private System.Windows.Media.Imaging.WriteableBitmap wb;
        
        private System.Windows.Int32Rect lRect;
        
        private int pstride;
        
        private int lstride;
        
        private int alen;
        
        private System.Windows.Threading.DispatcherTimer dtp;
        
        private System.Collections.Generic.List<PriceSnap> Prices;
        
        private System.Collections.Generic.List<ModifierSnap> Modifiers;
        
        private int framePushesLeft = 0;
        
        private int frameAmounts = 0;
        
        internal System.Windows.Controls.GroupBox graphbox;
        
        internal System.Windows.Controls.Image simgraph;
        
        internal System.Windows.Controls.Label maxl;
        
        internal System.Windows.Controls.Label minl;
        
        internal System.Windows.Controls.TabControl tabs;
        
        internal System.Windows.Controls.TabItem ptab;
        
        internal System.Windows.Controls.ListBox plist;
        
        internal System.Windows.Controls.TabItem mtab;
        
        internal System.Windows.Controls.ListBox mlist;
        
        internal System.Windows.Controls.Button firevent;
        
        internal System.Windows.Controls.TextBox modventnum;
        
        internal System.Windows.Controls.CheckBox ranrangecheck;
        
        internal System.Windows.Controls.TextBox minranra;
        
        internal System.Windows.Controls.Label label1;
        
        internal System.Windows.Controls.TextBox maxranra;
        
        internal System.Windows.Controls.Label label2;
        
        internal System.Windows.Controls.TextBox framessel;
        
        internal System.Windows.Controls.Label label3;
        
        internal System.Windows.Controls.TextBox scroll;
        
        private bool _contentLoaded;
        
        private class PriceSnap {
            
            public System.Collections.Generic.List<float> PriceLog;
            
            public System.Collections.Generic.List<ModifierSnap> BoundModifiers;
            
            public System.Collections.Generic.List<int> BoundModifiersInterps;
            
            public string Name;
            
            public string Enum;
            
            public System.Windows.Media.Color GraphColour;
            
            public float fPriceLastUpdate = 0f;
            
            public float fCurrentPrice = 100f;
            
            public int UpdatesPerformed = 0;
            
            public float Bullishness = 1f;
            
            public float Bearishness = 1f;
            
            public float FloorPrice = 3.5f;
            
            public float StartingPrice = 100f;
            
            public float CeilingPrice = 1000f;
            
            public float Noisyness = 0.5f;
            
            public float StepCap = 3.5f;
            
            public float PullToTargetValue = 0f;
            
            public float PullToTargetStrength = 0.1f;
            
            private System.Collections.Generic.List<float> UPMs;
            
            private float Inclination = 0f;
            
            private static System.Random r = null;
            
            public PriceSnap() {
                this.BoundModifiers = new System.Collections.Generic.List<ModifierSnap>();
                this.BoundModifiersInterps = new System.Collections.Generic.List<int>();
                this.PriceLog = new System.Collections.Generic.List<float>();
                this.UPMs = new System.Collections.Generic.List<float>();
                if ((Stockstar.Simulator.PriceSnap.r == null)) {
                    Stockstar.Simulator.PriceSnap.r = new System.Random();
                }
                this.GraphColour = new System.Windows.Media.Color();
                byte[] tBytes = new byte[3];
                Stockstar.Simulator.PriceSnap.r.NextBytes(tBytes);
                this.GraphColour.R = tBytes[0];
                this.GraphColour.G = tBytes[1];
                this.GraphColour.B = tBytes[2];
                this.fCurrentPrice = this.StartingPrice;
                this.fPriceLastUpdate = this.StartingPrice;
            }
            
            public override string ToString() {
                return this.Name;
            }
            
            internal void UpdatePriceFromModifiers() {
                float tAvtDoC = 0;
                float tAvtDoCNEG = 0f;
                int nCount = 0;
                int negCount = 0;
                if ((this.BoundModifiers.Count > 0)) {
                    for (int i = 0; (i < this.BoundModifiers.Count); i = (i + 1)) {
                        if ((this.BoundModifiers[i].LastAvtDoc == 0f)) {
                            continue;
                        }
                        switch (this.BoundModifiersInterps[i]) {
                            case 1:
                                tAvtDoC = (tAvtDoC + this.BoundModifiers[i].LastAvtDoc);
                                nCount = (nCount + 1);
                                break;
                            case 2:
                                tAvtDoCNEG = (tAvtDoCNEG - this.BoundModifiers[i].LastAvtDoc);
                                negCount = (negCount + 1);
                                break;
                            default:
                                if (this.BoundModifiers[i].bInterpretation) {
                                    tAvtDoC = (tAvtDoC + this.BoundModifiers[i].LastAvtDoc);
                                    nCount = (nCount + 1);
                                }
                                else {
                                    tAvtDoCNEG = (tAvtDoCNEG - this.BoundModifiers[i].LastAvtDoc);
                                    negCount = (negCount + 1);
                                }
                                
                                break;
                        }
                    }
                    if ((nCount > 0)) {
                        tAvtDoC = (tAvtDoC / nCount);
                    }
                    if ((negCount > 0)) {
                        tAvtDoCNEG = (tAvtDoCNEG / negCount);
                    }
                }
                this.Inclination = (this.Inclination * MarketData.InclinationConstants.IDV);
                if (((tAvtDoC + tAvtDoCNEG) 
                            != 0f)) {
                    float tDelta = (((tAvtDoC * this.Bullishness) 
                                + (tAvtDoCNEG * this.Bearishness)) 
                                * this.fCurrentPrice);
                    bool bWasNeg = false;
                    if ((tDelta < 0f)) {
                        tDelta = (tDelta * -1);
                        bWasNeg = true;
                    }
                    if ((tDelta > this.StepCap)) {
                        tDelta = this.StepCap;
                    }
                    if (bWasNeg) {
                        tDelta = (tDelta * -1);
                    }
                    this.fPriceLastUpdate = this.fCurrentPrice;
                    this.fCurrentPrice = (this.fCurrentPrice + (tDelta + this.Inclination));
                    this.Inclination = (this.Inclination 
                                - ((tDelta * MarketData.InclinationConstants.IPHV) 
                                    + (this.Inclination * MarketData.InclinationConstants.ISAV)) 
                                * MarketData.InclinationConstants.IABS);
                }
                if ((this.FloorPrice > this.fCurrentPrice)) {
                    if ((this.Inclination < 0f)) {
                        this.Inclination = 0f;
                    }
                    this.Inclination = (this.Inclination + (MarketData.InclinationConstants.IFBB * this.Bullishness));
                    this.fCurrentPrice = ((this.FloorPrice + this.fCurrentPrice) 
                                * 0.5f);
                }
                if ((this.CeilingPrice < this.fCurrentPrice)) {
                    if ((this.Inclination > 0f)) {
                        this.Inclination = 0f;
                    }
                    this.Inclination = (this.Inclination - (MarketData.InclinationConstants.ICBB * this.Bearishness));
                    this.fCurrentPrice = ((this.CeilingPrice + this.fCurrentPrice) 
                                * 0.5f);
                }
                if ((this.Noisyness != 0f)) {
                    this.fCurrentPrice = (this.fCurrentPrice + ((float)(Stockstar.Simulator.PriceSnap.r.NextDouble() 
                                    * this.Noisyness) - (0.5f * this.Noisyness)));
                }
                if ((this.PullToTargetValue != 0f)) {
                    float tDx = ((this.fCurrentPrice - this.PullToTargetValue) 
                                * this.PullToTargetStrength);
                    this.fCurrentPrice = (this.fCurrentPrice - tDx);
                }
                this.PriceLog.Add(this.fCurrentPrice);
                while ((this.PriceLog.Count > Stockstar.Simulator.LogSteps)) {
                    this.PriceLog.RemoveAt(0);
                }
            }
        }
        
        private class ModifierSnap {
            
            public string Name;
            
            public string Enum;
            
            private System.Collections.Generic.List<int> Deltas;
            
            private System.Collections.Generic.List<float> DoC;
            
            private System.Collections.Generic.List<float> DoCAvt;
            
            public bool bInterpretation;
            
            public float ApplicationScale = 1f;
            
            private int minChange = 0;
            
            private int maxChange = 400;
            
            private int LastN = 10;
            
            private long runningTotal = 0;
            
            private int runningThisTick = 0;
            
            private static System.Random r = null;
            
            public float LastAvtDoc = 0f;
            
            public ModifierSnap() {
                if ((Stockstar.Simulator.ModifierSnap.r == null)) {
                    Stockstar.Simulator.ModifierSnap.r = new System.Random();
                }
                this.Deltas = new System.Collections.Generic.List<int>();
                this.DoC = new System.Collections.Generic.List<float>();
                this.DoCAvt = new System.Collections.Generic.List<float>();
                for (int i = 0; (i < this.LastN); i = (i + 1)) {
                    this.DoC.Add(0);
                    this.DoCAvt.Add(0);
                }
            }
            
            public override string ToString() {
                return this.Name;
            }
            
            internal void GenerateNewValue(bool ranrange, int f, int t) {
                if (ranrange) {
                    this.runningThisTick = (this.runningThisTick 
                                + (Stockstar.Simulator.ModifierSnap.r.Next((t - f)) + f));
                }
                this.Deltas.Add(this.runningThisTick);
                this.runningThisTick = 0;
                if ((this.Deltas.Count < 2)) {
                    return;
                }
                float tD = this.Deltas[(this.Deltas.Count - 1)];
                float tDoC = 0.0f;
                if ((tD != 0f)) {
                    float tPrev = this.Deltas[(this.Deltas.Count - 2)];
                    if ((tPrev != 0f)) {
                        tDoC = ((tD - tPrev) / tPrev);
                    }
                }
                this.DoC.Add(tDoC);
                float tAvt = 0.0f;
                for (int i = 1; (i <= this.LastN); i = (i + 1)) {
                    tAvt = (tAvt + this.DoC[(this.DoC.Count - i)]);
                }
                if ((tAvt != 0f)) {
                    tAvt = (tAvt / this.LastN);
                }
                if (float.IsInfinity(tAvt)) {
                    tAvt = 0;
                }
                this.LastAvtDoc = tAvt;
                this.DoCAvt.Add(tAvt);
                while ((this.Deltas.Count > Stockstar.Simulator.LogSteps)) {
                    this.Deltas.RemoveAt(0);
                }
                while ((this.DoC.Count > Stockstar.Simulator.LogSteps)) {
                    this.DoC.RemoveAt(0);
                }
                while ((this.DoCAvt.Count > Stockstar.Simulator.LogSteps)) {
                    this.DoCAvt.RemoveAt(0);
                }
            }
            
            internal void FireEventsNow(int num) {
                this.runningThisTick = (this.runningThisTick + num);
            }
        }
        
        public Simulator(MainWindow parentin) {
            this.parent = parentin;
            this.InitializeComponent();
            System.Windows.Media.PixelFormat pf = System.Windows.Media.PixelFormats.Bgra32;
            int width = ((int)(this.simgraph.Width));
            int height = ((int)(this.simgraph.Height));
            int step = ((width * pf.BitsPerPixel) 
                        / 8);
            byte[] data = new byte[(height * step)];
            this.lRect = new System.Windows.Int32Rect(0, 0, width, height);
            this.ColorData = data;
            bool swapper = false;
            int cDex = 0;
            for (int i = 0; (i 
                        < (height * width)); i = (i + 1)) {
                cDex = (i * (pf.BitsPerPixel / 8));
                if (swapper) {
                    data[cDex] = 255;
                    data[(cDex + 1)] = 255;
                    data[(cDex + 2)] = 255;
                    data[(cDex + 3)] = 255;
                }
                else {
                    data[cDex] = 0;
                    data[(cDex + 1)] = 0;
                    data[(cDex + 2)] = 0;
                    data[(cDex + 3)] = 255;
                }
                swapper = !(swapper);
            }
            this.wb = new System.Windows.Media.Imaging.WriteableBitmap(System.Windows.Media.Imaging.BitmapSource.Create(width, height, 96, 96, pf, System.Windows.Media.Imaging.BitmapPalettes.WebPalette, data, step));
            this.pstride = ((this.wb.Format.BitsPerPixel / 8));
            this.lstride = ((this.wb.Format.BitsPerPixel * this.lRect.Width) 
                        / 8);
            this.alen = ((this.lRect.Width * this.lRect.Height) 
                        * this.pstride);
            this.simgraph.Source = this.wb;
            this.Redraw();
            this.dtp = new System.Windows.Threading.DispatcherTimer();
            this.dtp.Tick += new System.EventHandler(this.GraphRedrawTick);
            this.dtp.Interval = new System.TimeSpan(0, 0, 0, 0, 25);
            this.dtp.Start();
            this.Prices = new System.Collections.Generic.List<PriceSnap>();
            this.Modifiers = new System.Collections.Generic.List<ModifierSnap>();
            this.SnapShotBaseValues();
            this.RefreshSelectorList();
            this.Show();
            this.Focus();
        }
        
        private void SnapShotBaseValues() {
            this.Prices.Clear();
            this.Modifiers.Clear();
            foreach (MarketData.ModifierListing ml in MarketData.getModifierList) {
                ModifierSnap m = new ModifierSnap();
                m.ApplicationScale = ml.fApplicationScale;
                m.Name = ml.Name;
                m.bInterpretation = ml.bInterpretation;
                this.Modifiers.Add(m);
            }
            foreach (MarketData.CompanyListing cl in MarketData.getCompanyList) {
                PriceSnap p = new PriceSnap();
                p.StartingPrice = cl.fStartingPrice;
                p.fPriceLastUpdate = cl.fStartingPrice;
                p.fCurrentPrice = cl.fStartingPrice;
                p.Enum = ((string)(cl.EnumString.Clone()));
                p.Name = ((string)(cl.Name.Clone()));
                foreach (MarketData.ModifierListing ml in cl.AttachedModifiers) {
                    p.BoundModifiers.Add(this.Modifiers[MarketData.getModifierList.IndexOf(ml)]);
                }
                foreach (int item3 in cl.AttachedModifierInterpretations) {
                    p.BoundModifiersInterps.Add(item3);
                }
                this.Prices.Add(p);
            }
            this.RefreshSelectorList();
        }
        
        private void RefreshSelectorList() {
            this.plist.Items.Clear();
            foreach (object item in this.Prices) {
                this.plist.Items.Add(item);
            }
            this.mlist.Items.Clear();
            foreach (object item in this.Modifiers) {
                this.mlist.Items.Add(item);
            }
        }
        
        private void GraphRedrawTick(object sender, System.EventArgs e) {
            if ((this.framePushesLeft > 0)) {
                if ((this.frameAmounts > 0)) {
                    this.scroll.Text = (this.scroll.Text + ((("Events fired this tick : " 
                                    + this.frameAmounts) 
                                    + "\n")));
                    foreach (ModifierSnap slot in this.mlist.SelectedItems) {
                        slot.FireEventsNow(this.frameAmounts);
                    }
                }
                this.framePushesLeft = (this.framePushesLeft - 1);
            }
            else {
                if ((this.frameAmounts > 0)) {
                    this.scroll.Text = (this.scroll.Text + "Event firing on selected modifiers complete\n");
                }
                this.frameAmounts = 0;
            }
            this.UpdateGraph();
            this.Redraw();
        }
        
        private void UpdateGraph() {
            if ((this.plist.SelectedItems.Count 
                        < 1)) {
                return;
            }
            foreach (ModifierSnap item in this.Modifiers) {
                int tRLow = 0;
                int tRHigh = 5;
                if ((this.ranrangecheck.IsChecked.Value 
                            && (int.TryParse(this.minranra.Text, out tRLow) 
                            && (int.TryParse(this.maxranra.Text, out tRHigh) == true)))) {
                    if ((tRHigh < tRLow)) {
                        int t = tRLow;
                        tRLow = tRHigh;
                        tRHigh = t;
                    }
                    item.GenerateNewValue(true, tRLow, tRHigh);
                }
                else {
                    item.GenerateNewValue(false, 0, 400);
                }
            }
            foreach (PriceSnap slot in this.plist.SelectedItems) {
                slot.UpdatePriceFromModifiers();
            }
            float tMax = float.MinValue;
            float tMin = float.MaxValue;
            float nEntryStep = (1f 
                        / Stockstar.Simulator.LogSteps);
            foreach (PriceSnap slot in this.plist.SelectedItems) {
                for (int i = 0; (i 
                            < slot.PriceLog.Count); i = (i + 1)) {
                    if ((slot.PriceLog[i] > tMax)) {
                        tMax = slot.PriceLog[i];
                    }
                    if ((slot.PriceLog[i] < tMin)) {
                        tMin = slot.PriceLog[i];
                    }
                }
            }
            this.maxl.Content = ("Max:" + tMax);
            this.DrawLine(0f, 0f, 1f, 0f, System.Windows.Media.Colors.Gray);
            this.minl.Content = ("Min:" + tMin);
            this.DrawLine(0f, 1f, 1f, 1f, System.Windows.Media.Colors.Gray);
            float tDelta = (tMax - tMin);
            float tStepping = 10;
            float tMinStep = (tMin / tStepping);
            float tMaxStep = (tMax / tStepping);
            int tBoundStart = ((int)(Math.Ceiling(tMinStep)));
            int tBoundEnd = ((int)(Math.Floor(tMaxStep)));
            float tValue = 0f;
            int tAmount = (tBoundEnd - tBoundStart);
            if ((tAmount < 50)) {
                tBoundEnd = (tBoundEnd + 1);
                while ((tBoundStart < tBoundEnd)) {
                    tValue = (tBoundStart * tStepping);
                    if (((tValue > tMin) 
                                && (tValue < tMax))) {
                        float tVert = (1 - ((tValue - tMin) / tDelta));
                        this.DrawLine(0, tVert, 1, tVert, System.Windows.Media.Colors.LightGray);
                    }
                    tBoundStart = (tBoundStart + 1);
                }
            }
            foreach (PriceSnap slot in this.plist.SelectedItems) {
                for (int i = 1; (i 
                            < slot.PriceLog.Count); i = (i + 1)) {
                    float tY = (1 
                                - ((slot.PriceLog[(i - 1)] - tMin) 
                                    / tDelta));
                    float tY2 = (1 
                                - ((slot.PriceLog[i] - tMin) 
                                    / tDelta));
                    float tX = (nEntryStep * (i - 1));
                    float tX2 = (nEntryStep * i);
                    this.DrawLine(tX, tY, tX2, tY2, slot.GraphColour);
                }
            }
        }
        
        private void DrawLine(float x0, float y0, float x1, float y1, System.Windows.Media.Color c = default(System.Windows.Media.Color)) {
            if ((x0 > 1)) {
                x0 = 1;
            }
            if ((y0 > 1)) {
                y0 = 1;
            }
            if ((x1 > 1)) {
                x1 = 1;
            }
            if ((y1 > 1)) {
                y1 = 1;
            }
            if ((x0 < 0)) {
                x0 = 0;
            }
            if ((y0 < 0)) {
                y0 = 0;
            }
            if ((x1 < 0)) {
                x1 = 0;
            }
            if ((y1 < 0)) {
                y1 = 0;
            }
            int i0 = ((int)((x0 * this.lRect.Width)));
            int i1 = ((int)((y0 * this.lRect.Height)));
            int i2 = ((int)((x1 * this.lRect.Width)));
            int i3 = ((int)((y1 * this.lRect.Height)));
            if ((i0 >= this.lRect.Width)) {
                i0 = (this.lRect.Width - 1);
            }
            if ((i1 >= this.lRect.Height)) {
                i1 = (this.lRect.Height - 1);
            }
            if ((i2 >= this.lRect.Width)) {
                i2 = (this.lRect.Width - 1);
            }
            if ((i3 >= this.lRect.Height)) {
                i3 = (this.lRect.Height - 1);
            }
            if ((i3 < 0)) {
                i3 = 0;
            }
            if ((i1 < 0)) {
                i1 = 0;
            }
            this.DrawLine(i0, i1, i2, i3, c);
        }
        
        private void Redraw() {
            this.wb.WritePixels(this.lRect, this.ColorData, this.lstride, 0);
            this.simgraph.Source = this.wb;
            System.Array.Clear(this.ColorData, 0, this.ColorData.Length);
        }
        
        private void DrawLine(int x0, int y0, int x1, int y1, System.Windows.Media.Color c = default(System.Windows.Media.Color)) {
            int dx = (x1 - x0);
            int dy = (y1 - y0);
            int sx = 1;
            int sy = 1;
            if ((dx < 0)) {
                dx = (dx * -1);
            }
            if ((dy < 0)) {
                dy = (dy * -1);
            }
            int err = (dx - dy);
            if ((x0 >= x1)) {
                sx = -1;
            }
            if ((y0 >= y1)) {
                sy = -1;
            }
            while (true) {
                this.ColorData[((y0 * this.lstride) 
                            + (x0 * this.pstride))] = c.B;
                this.ColorData[(((y0 * this.lstride) 
                                + (x0 * this.pstride)) 
                                + 1)] = c.G;
                this.ColorData[(((y0 * this.lstride) 
                                + (x0 * this.pstride)) 
                                + 2)] = c.R;
                this.ColorData[(((y0 * this.lstride) 
                                + (x0 * this.pstride)) 
                                + 3)] = 255;
                if (((x0 == x1) 
                            && (y0 == y1))) {
                    break;
                }
                int e2 = (2 * err);
                if ((e2 > -dy)) {
                    err = (err - dy);
                    x0 = (x0 + sx);
                }
                if ((e2 < dx)) {
                    err = (err + dx);
                    y0 = (y0 + sy);
                }
            }
        }
        
        private void plist_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            if ((this.plist.SelectedItems.Count > 3)) {
                while ((this.plist.SelectedItems.Count > 3)) {
                    this.plist.SelectedItems.RemoveAt((this.plist.SelectedItems.Count - 1));
                }
            }
        }
        
        private void mlist_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            if ((this.mlist.SelectedItems.Count > 3)) {
                while ((this.mlist.SelectedItems.Count > 3)) {
                    this.mlist.SelectedItems.RemoveAt((this.mlist.SelectedItems.Count - 1));
                }
            }
        }
        
        private void runbutton_Click(object sender, System.Windows.RoutedEventArgs e) {
        }
        
        private void firevent_Click(object sender, System.Windows.RoutedEventArgs e) {
            int tNum = 0;
            int tTicks = 0;
            int.TryParse(this.modventnum.Text, out tNum);
            int.TryParse(this.framessel.Text, out tTicks);
            if (((tNum > 0) 
                        && (tTicks > 0))) {
                int tNumTick = (tNum / tTicks);
                this.framePushesLeft = (this.framePushesLeft + tTicks);
                this.frameAmounts = (this.frameAmounts + tNumTick);
            }
        }
        
        private void scroll_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            if ((this.scroll.IsFocused == false)) {
                this.scroll.ScrollToEnd();
            }
        }
        
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/Stockstar;component/simulator.xaml", System.UriKind.Relative);

            #line 1 "..\..\Simulator.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId) {
            case 1:

            #line 9 "..\..\Simulator.xaml"
            this.graphbox = ((System.Windows.Controls.GroupBox)(target));

            #line default
            #line hidden
            return;
            case 2:

            #line 16 "..\..\Simulator.xaml"
            this.simgraph = ((System.Windows.Controls.Image)(target));

            #line default
            #line hidden
            return;
            case 3:

            #line 17 "..\..\Simulator.xaml"
            this.maxl = ((System.Windows.Controls.Label)(target));

            #line default
            #line hidden
            return;
            case 4:

            #line 18 "..\..\Simulator.xaml"
            this.minl = ((System.Windows.Controls.Label)(target));

            #line default
            #line hidden
            return;
            case 5:

            #line 19 "..\..\Simulator.xaml"
            this.tabs = ((System.Windows.Controls.TabControl)(target));

            #line default
            #line hidden
            return;
            case 6:

            #line 20 "..\..\Simulator.xaml"
            this.ptab = ((System.Windows.Controls.TabItem)(target));

            #line default
            #line hidden
            return;
            case 7:

            #line 23 "..\..\Simulator.xaml"
            this.plist = ((System.Windows.Controls.ListBox)(target));

            #line default
            #line hidden

            #line 24 "..\..\Simulator.xaml"
            this.plist.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.plist_SelectionChanged);

            #line default
            #line hidden
            return;
            case 8:

            #line 25 "..\..\Simulator.xaml"
            this.mtab = ((System.Windows.Controls.TabItem)(target));

            #line default
            #line hidden
            return;
            case 9:

            #line 28 "..\..\Simulator.xaml"
            this.mlist = ((System.Windows.Controls.ListBox)(target));

            #line default
            #line hidden

            #line 29 "..\..\Simulator.xaml"
            this.mlist.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.mlist_SelectionChanged);

            #line default
            #line hidden
            return;
            case 10:

            #line 49 "..\..\Simulator.xaml"
            this.firevent = ((System.Windows.Controls.Button)(target));

            #line default
            #line hidden

            #line 49 "..\..\Simulator.xaml"
            this.firevent.Click += new System.Windows.RoutedEventHandler(this.firevent_Click);

            #line default
            #line hidden
            return;
            case 11:

            #line 50 "..\..\Simulator.xaml"
            this.modventnum = ((System.Windows.Controls.TextBox)(target));

            #line default
            #line hidden
            return;
            case 12:

            #line 51 "..\..\Simulator.xaml"
            this.ranrangecheck = ((System.Windows.Controls.CheckBox)(target));

            #line default
            #line hidden
            return;
            case 13:

            #line 52 "..\..\Simulator.xaml"
            this.minranra = ((System.Windows.Controls.TextBox)(target));

            #line default
            #line hidden
            return;
            case 14:

            #line 53 "..\..\Simulator.xaml"
            this.label1 = ((System.Windows.Controls.Label)(target));

            #line default
            #line hidden
            return;
            case 15:

            #line 54 "..\..\Simulator.xaml"
            this.maxranra = ((System.Windows.Controls.TextBox)(target));

            #line default
            #line hidden
            return;
            case 16:

            #line 55 "..\..\Simulator.xaml"
            this.label2 = ((System.Windows.Controls.Label)(target));

            #line default
            #line hidden
            return;
            case 17:

            #line 57 "..\..\Simulator.xaml"
            this.framessel = ((System.Windows.Controls.TextBox)(target));

            #line default
            #line hidden
            return;
            case 18:

            #line 59 "..\..\Simulator.xaml"
            this.label3 = ((System.Windows.Controls.Label)(target));

            #line default
            #line hidden
            return;
            case 19:

            #line 60 "..\..\Simulator.xaml"
            this.scroll = ((System.Windows.Controls.TextBox)(target));

            #line default
            #line hidden

            #line 60 "..\..\Simulator.xaml"
            this.scroll.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.scroll_TextChanged);

            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}
