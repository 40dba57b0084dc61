/*
 * A Windows form that lets a user pick .scd script build files and parse one with SCDStructParser.
 * It lists the file's structs, narrowed by a name substring, and asks the chosen struct to resolve
 * an element index, appending each answer to a results list that can be copied to the clipboard.
 * Chosen paths persist in settings.dat, which is loaded at construction and rewritten on every
 * add. Adding or selecting a path reparses it into parsedfile, which the filter handler then
 * reuses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace CnCStructElementFinder
{
    public class ElementFinderInterface : Form
    {
		private SCDStructParser parsedfile;
		/// <summary>
		/// The last valid index typed; it starts at 0, which the constructor shows in setindex.
		/// </summary>
		private int targetindex;
		private IContainer components;
		private ComboBox structselect;
		private Button setpathtoscd;
		private ListBox results;
		private TextBox setindex;
		private Label label1;
		private Label label2;
		private Button dofind;
		private OpenFileDialog openFileDLG;
		private ComboBox filetargets;
		private Button clipdump;
		private TextBox filter;

        public ElementFinderInterface()
        {
            InitializeComponent();
            setindex.Text = "" + targetindex;
            // This runs after InitializeComponent because it fills filetargets; with no settings
            // file yet, it shows the load-failure message.
            LoadSettingsDat();
        }
		
		private void InitiateRefresh(string filepath)
		{
			parsedfile = new SCDStructParser(filepath);
			if(!parsedfile.isValid())
			{
				MessageBox.Show("Reading failed");
			}
			structselect.Items.Clear();
			List<SCDStructParser.ScriptStruct> structs = parsedfile.GetStructs();
			// Matching is a case-sensitive substring test, so a filter of "Unit" keeps "UnitData"
			// but drops "unitdata".
			bool doFilter = false;
			if(filter.Text.Length > 0){
				doFilter = true;
			}
			foreach(SCDStructParser.ScriptStruct scriptStruct in structs)
			{
				if(doFilter == false)
				{
					structselect.Items.Add(scriptStruct);
				}else if(scriptStruct.GetName().Contains(filter.Text))
				{
					structselect.Items.Add(scriptStruct);
				}
			}
			// Clearing the selection and results stops answers from the previous file staying
			// visible, and Find then needs a new struct pick.
			structselect.SelectedItem = null;
			results.Items.Clear();
		}
		
		private void setpathtoscd_Click(object sender, EventArgs e)
		{			
			//Open path dialog
			openFileDLG.CheckFileExists = true;
			openFileDLG.CheckPathExists = true;
			openFileDLG.Filter = "Script build file (*.scd)|*.scd";
			DialogResult dialogResult = openFileDLG.ShowDialog();
			if(dialogResult == DialogResult.OK || dialogResult == DialogResult.Yes)
			{
            	// The path is stored and saved before parsing, so it stays in settings.dat
            	// whatever the parse outcome.
            	filetargets.Items.Add(openFileDLG.FileName); 
				
            	//Save list
            	SaveSettingsDat();
 			
				//Do a fresh parse session
				InitiateRefresh(openFileDLG.FileName);
			}
		}
		
		void setindex_TextChanged(object sender, EventArgs e)
		{
			int newval = 0;
			try{
				newval = int.Parse(setindex.Text);
				setindex.BackColor = Color.White;
				// For example, "12" stores 12 and turns the box white, while "-3" parses but turns
				// red and keeps the old index, and "abc" throws and also turns red.
				if(newval > -1)
				{
					targetindex = newval;
				}else
				{
					setindex.BackColor = Color.Red;
				}
			}catch{
				//bad value
				setindex.BackColor = Color.Red;
			}
		}
		
		void dofind_Click(object sender, EventArgs e)
		{
			if(structselect.SelectedItem == null)
			{
				MessageBox.Show("Please select a struct from the dropdown list before searching.");
				return;	
			}
			SCDStructParser.ScriptStruct selectedStruct = (SCDStructParser.ScriptStruct)structselect.SelectedItem;
			string result = selectedStruct.DoFind(targetindex);
			//Append to results;
			results.Items.Add(result);
			// Each click adds one line and selects it, so the newest result is highlighted.
			results.SelectedIndex = results.Items.Count-1;
		}
		
		void SaveSettingsDat()
		{
			System.IO.FileStream fs = null;
			try
			{
				string cd = System.IO.Directory.GetCurrentDirectory();
				// The file sits in the working directory, not beside the executable.
				fs = System.IO.File.Create(cd + '\\' + "settings.dat");
				System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fs);
				// The layout is an Int32 count followed by each path as a length-prefixed string,
				// which LoadSettingsDat reads back in the same order.
				bw.Write(filetargets.Items.Count);
				foreach(object item in filetargets.Items)
				{
					bw.Write((string)item);
				}
				bw.Close();
				fs.Close();
			}
			catch{ if(fs != null){ fs.Close(); fs = null;}}
		}
		
		void LoadSettingsDat()
		{
			System.IO.FileStream fr = null;
			try
			{
				string cd = System.IO.Directory.GetCurrentDirectory();
				fr = System.IO.File.OpenRead(cd + '\\' + "settings.dat");
				System.IO.BinaryReader br = new System.IO.BinaryReader(fr);
				filetargets.Items.Clear();
				int numitems = br.ReadInt32();
				for(int i = 0; i < numitems; ++i)
				{
					filetargets.Items.Add(br.ReadString());
				}
				br.Close();
				fr.Close();
			}
			catch{ 
				if(fr != null){ 
					fr.Close(); 
					fr = null;
				}
				MessageBox.Show("Settings load failed, please select an scd file.");
				// Any read error, including a missing file, leaves the path list empty.
				filetargets.Items.Clear();
			}
		}
		
		void filetargets_SelectedIndexChanged(object sender, EventArgs e)
		{
			if(filetargets.SelectedItem != null)
			{
				string path = (string)filetargets.SelectedItem;
				// Picking a stored path reparses it and resets the struct list and results.
				InitiateRefresh(path);
			}
		}
		
		void dumpSelectedToClipboard()
		{
			if(results.SelectedItem == null)
				return;
			string clip = "";
			foreach(object item in results.SelectedItems)
			{
				// Every selected line ends in CRLF, and with nothing selected the early return
				// leaves the clipboard untouched.
				clip += item.ToString() + "\r\n";
			}
			
			//Set the clipboard
			Clipboard.SetText(clip);
		}
		
		void dumpSelected(object sender, EventArgs e)
		{
			dumpSelectedToClipboard();
		}
		
		void filter_TextChanged(object sender, EventArgs e)
		{
			// An empty filter matches every name, so clearing it restores the full list.
			if(parsedfile == null)
				return;
			// Unlike InitiateRefresh, this keeps the results list and only rebuilds the struct
			// dropdown.
			structselect.SelectedItem = null;
			structselect.Items.Clear();
			//restore Structs
			List<SCDStructParser.ScriptStruct> structs = parsedfile.GetStructs();
			foreach(SCDStructParser.ScriptStruct scriptStruct in structs)
			{
				if(scriptStruct.GetName().Contains(filter.Text))
				{
					structselect.Items.Add(scriptStruct);
				}
			}
		}
		
		protected override void Dispose(bool disposing)
		{
			if(disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// MultiExtended on results allows the multi-line selection that the clipboard dump relies
		/// on.
		/// </summary>
		private void InitializeComponent()
		{
			this.structselect = new ComboBox();
			this.setpathtoscd = new Button();
			this.results = new ListBox();
			this.setindex = new TextBox();
			this.label1 = new Label();
			this.label2 = new Label();
			this.dofind = new Button();
			this.openFileDLG = new OpenFileDialog();
			this.filetargets = new ComboBox();
			this.clipdump = new Button();
			this.filter = new TextBox();
			this.SuspendLayout();
			// 
			// structselect
			// 
			this.structselect.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.structselect.DropDownStyle = ComboBoxStyle.DropDownList;
			this.structselect.FormattingEnabled = true;
			this.structselect.Location = new Point(199, 33);
			this.structselect.Name = "structselect";
			this.structselect.Size = new Size(257, 21);
			this.structselect.TabIndex = 0;
			// 
			// setpathtoscd
			// 
			this.setpathtoscd.Location = new Point(13, 4);
			this.setpathtoscd.Name = "setpathtoscd";
			this.setpathtoscd.Size = new Size(75, 23);
			this.setpathtoscd.TabIndex = 1;
			this.setpathtoscd.Text = "Add Path";
			this.setpathtoscd.UseVisualStyleBackColor = true;
			this.setpathtoscd.Click += new EventHandler(this.setpathtoscd_Click);
			// 
			// results
			// 
			this.results.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.results.FormattingEnabled = true;
			this.results.Location = new Point(13, 87);
			this.results.MinimumSize = new Size(524, 95);
			this.results.Name = "results";
			this.results.SelectionMode = SelectionMode.MultiExtended;
			this.results.Size = new Size(524, 121);
			this.results.TabIndex = 3;
			// 
			// setindex
			// 
			this.setindex.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.setindex.Location = new Point(392, 61);
			this.setindex.Name = "setindex";
			this.setindex.Size = new Size(64, 20);
			this.setindex.TabIndex = 4;
			this.setindex.TextChanged += new EventHandler(this.setindex_TextChanged);
			// 
			// label1
			// 
			this.label1.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.label1.AutoSize = true;
			this.label1.Location = new Point(155, 36);
			this.label1.Name = "label1";
			this.label1.Size = new Size(38, 13);
			this.label1.TabIndex = 5;
			this.label1.Text = "Struct:";
			// 
			// label2
			// 
			this.label2.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.label2.AutoSize = true;
			this.label2.Location = new Point(319, 64);
			this.label2.Name = "label2";
			this.label2.Size = new Size(76, 13);
			this.label2.TabIndex = 6;
			this.label2.Text = "Element index:";
			// 
			// dofind
			// 
			this.dofind.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			this.dofind.Location = new Point(462, 7);
			this.dofind.Name = "dofind";
			this.dofind.Size = new Size(75, 74);
			this.dofind.TabIndex = 7;
			this.dofind.Text = "Find it!";
			this.dofind.UseVisualStyleBackColor = true;
			this.dofind.Click += new EventHandler(this.dofind_Click);
			// 
			// openFileDLG
			// 
			this.openFileDLG.FileName = "Please select an scd file!";
			// 
			// filetargets
			// 
			this.filetargets.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.filetargets.DropDownStyle = ComboBoxStyle.DropDownList;
			this.filetargets.FormattingEnabled = true;
			this.filetargets.Location = new Point(95, 7);
			this.filetargets.Name = "filetargets";
			this.filetargets.Size = new Size(361, 21);
			this.filetargets.TabIndex = 9;
			this.filetargets.SelectedIndexChanged += new EventHandler(this.filetargets_SelectedIndexChanged);
			// 
			// clipdump
			// 
			this.clipdump.Location = new Point(13, 59);
			this.clipdump.Name = "clipdump";
			this.clipdump.Size = new Size(159, 23);
			this.clipdump.TabIndex = 10;
			this.clipdump.Text = "Dump Selected To Clipboard";
			this.clipdump.UseVisualStyleBackColor = true;
			this.clipdump.Click += new EventHandler(this.dumpSelected);
			// 
			// filter
			// 
			this.filter.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.filter.Location = new Point(13, 33);
			this.filter.Name = "filter";
			this.filter.Size = new Size(136, 20);
			this.filter.TabIndex = 11;
			this.filter.TextChanged += new EventHandler(this.filter_TextChanged);
			// 
			// ElementFinderInterface
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.ClientSize = new Size(549, 224);
			this.Controls.Add(this.filter);
			this.Controls.Add(this.clipdump);
			this.Controls.Add(this.filetargets);
			this.Controls.Add(this.dofind);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.setindex);
			this.Controls.Add(this.results);
			this.Controls.Add(this.setpathtoscd);
			this.Controls.Add(this.structselect);
			this.MinimumSize = new Size(565, 262);
			this.Name = "ElementFinderInterface";
			this.Text = "CnC Element Finder -(Findstar?)";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
    }
}
