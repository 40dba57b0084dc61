using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace CnCStructElementFinder
{
    /// <summary>
    /// Main SCD "Structure" parsing
    /// </summary>
    class SCDStructParser
    {
        private bool bValid; // is this .SCD file valid once fully loaded?
        private List<ScriptStruct> structs;
        private ScriptStruct instruct;

        /// <summary>
        /// Read in a .SCD file from disk
        /// </summary>
        /// <param name="path">filepath to .SCD file</param>
        public SCDStructParser(string path)
        {
            // Create a list struct to hold the List<ScriptStruct> of this .SCD file
            structs = new List<ScriptStruct>();

            // Open the file for reading, if possible
            StreamReader sr = null;
            string str = null;
            try
            {
                sr = new StreamReader(path);
                str = sr.ReadToEnd(); // Read in the file to one giant block string
                sr.Close();
                sr = null;
            } catch
            {
                if(sr != null)
                {
                    sr.Close();
                    sr = null;
                }
                // A read failure leaves bValid false and the struct list empty rather than
                // throwing.
                return;
            }

            // Convert that block string to an array of strings, by widnows-based line endings
            string[] lines = str.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries);
            string[] parts; // Raw comma-separated string results for that line
            int fieldindex; // The element index of this field line

            // Itterate through the given line strings...
            try
            {
                foreach (string l in lines)
                {
                    // Split the line by commas into an array for easier processing
                    parts = l.Split(',');

                    // If this is the child of a [STRUCT] object, then...
                    if (instruct != null)
                    {
                        // If this is the line for a struct child element...
                        if (parts[0].CompareTo("  FIELD") == 0) // ACHTUNG: Whitespace
                        {
                            // The last comma field is both the lookup key and the offset DoFind
                            // compares positions against; a non-numeric value fails the whole load.
                            fieldindex = int.Parse(parts[parts.Length - 1]); // the index is always the last argument...
                            instruct.AddElement(fieldindex, l); // Add this struct element to the current struct
                        } else
                        {
                            // Else, this is no longer a struct, so set back to NULL
                            instruct = null;
                        }
                    }

                    // Else, if this is not a child of a [STRUCT] object, and not currently parsing one, then...
                    if (instruct == null)
                    {
                        // If this is the start of a [STRUCT] object, then...
                        if (parts[0].CompareTo("STRUCT") == 0)
                        {
                            instruct = new ScriptStruct(l);
                            structs.Add(instruct); // Add this new struct type to file-specific list of structs
                        }
                    }

                }

                // Now, handle any 'recursion' between structs...
                foreach (ScriptStruct ss in structs)
                {
                    string[] parents = ss.GetFieldStrings();
                    foreach (string parent in parents)
                    {
                        string[] parseparent = parent.Split(',');
                        string[] childinfo = parseparent[1].Split(' ');
                        string[] typeinfo = childinfo[0].Split(']');

                        string valtype = typeinfo[0];
                        // Two bracket groups leave the type name in the third piece, one group in the
                        // second, none in the first.
                        if (typeinfo.Length > 2)
                        {
                            valtype = typeinfo[2];
                        } else if (typeinfo.Length > 1)
                        {
                            valtype = typeinfo[1];
                        }

                        // Only a bare STRUCT type, or one after one or two bracketed sizes, is linked;
                        // the struct name must be the second space-separated word after the comma.
                        if (valtype.CompareTo("STRUCT") == 0)
                        {
                            string structname = childinfo[1];
                            int parentind = int.Parse(parseparent[parseparent.Length - 1]);

                            ScriptStruct found = null;
                            foreach (ScriptStruct ss2 in structs)
                            {
                                // A struct never links to itself, and the first other struct with the
                                // same name wins, so duplicate names resolve to the earlier
                                // definition.
                                if (ss2 !=ss && structname.CompareTo(ss2.GetName()) == 0)
                                {
                                    found = ss2;
                                    break;
                                }
                            }
                            if (found != null)
                            {
                                // Adding the same key twice throws, but a struct with two FIELD lines
                                // sharing a last field has already failed the load in AddElement.
                                ss.AddRecursion(parentind, found);
                            }
                        }
                    }
                }
            } catch
            {
                // A line that does not parse fails the load like a read failure: bValid stays
                // false and the struct list is left empty.
                structs.Clear();
                return;
            }

            // Reached only if every line parsed.
            bValid = true;
        }

        /// <summary>
        /// Returns true if this .SCD file is valid
        /// </summary>
        /// <returns></returns>
        internal bool isValid()
        {
            return bValid;
        }

        // Returns the list of Structs in this file...
        internal List<ScriptStruct> GetStructs()
        {
            return structs;
        }

        public class ScriptStruct
        {
            private string data;
            private string name;
            private Dictionary<int, string> entries;
            private Dictionary<int, ScriptStruct> recursion;
            private Dictionary<int,string> elemnames;
            private Dictionary<int, int> arrays;
            private Dictionary<int, int> arrays2d;
            private int elements;

            public ScriptStruct(string raw)
            {
                data = raw;
                name = raw.Split(',')[1];
                entries = new Dictionary<int, string>();
                recursion = new Dictionary<int, ScriptStruct>();
                elemnames = new Dictionary<int, string>();
                arrays = new Dictionary<int, int>();
                arrays2d = new Dictionary<int, int>();
            }

            internal void AddElement(int lineno, string s)
            {
                // Dictionary.Add throws on a repeated key, so two fields with the same last value
                // stop the load.
                entries.Add(lineno, s);
                elements++;

                string[] parts = s.Split(',');
                string ename = parts[2];
                int arraycnt = 1;
                // The check is on the whole line but sizes are read only from the second comma
                // field, so a '[' elsewhere keeps the count at 1.
                if (s.Contains('['))
                {
                    string[] arrparts = parts[1].Split(']');
                    if (arrparts.Length > 2)
                    {
                        // Example: "[4][8]INT" splits on ']' into "[4", "[8", "INT"; replacing '['
                        // with a space leaves " 4", which int.Parse accepts.
                        arraycnt = int.Parse(arrparts[0].Replace('[', ' '));
                        int arraycnt2d = int.Parse(arrparts[1].Replace('[', ' '));
                        this.arrays2d.Add(lineno, arraycnt2d);
                    }else if (arrparts.Length > 1)
                    {
                        arraycnt = int.Parse(arrparts[0].Replace('[', ' '));
                    }
                    
                }
                elemnames.Add(lineno, ename);
                arrays.Add(lineno, arraycnt);
            }

            internal void AddRecursion(int lineno, ScriptStruct re)
            {
                recursion.Add(lineno, re);
            }

            public override string ToString()
            {
                return name;
            }

            // This function checks to see if the execution of the given line is valid
            // by checking to see if it is 'inside' the element callout for any struct
            internal string DoFind(int targetindex)
            {
                // Itterate through the list of lines, seeing which are
                // above, but as close to, the target...
                int ldex = 0;
                // Keys are compared numerically rather than by insertion order, so FIELD lines
                // need not be sorted; if no key lies at or below the target, ldex stays 0 and the
                // lookups below throw unless a field is keyed 0.
                foreach (int l in entries.Keys)
                {
                    if (l > ldex && l <= targetindex)
                    {
                        ldex = l;
                    }
                }
                // Example: fields keyed 0, 4 and 12 with target 7 select key 4, leaving offset 3,
                // which is passed into any nested struct lookup, less the whole elements before it
                // in an array of structs.
                int offset = targetindex - ldex; // Any remainder is 'inside' this element
                string arraysuffix = "";
                int arrays = this.arrays[ldex];
                // Arrays of size 1 show no suffix, and a second dimension is shown only when the
                // first is above 1.
                if (arrays > 1)
                {
                    // If this element is an array, include the size of the array...
                    // Additionally, if there is a second index, include that one...
                    arraysuffix += "[" + arrays + "]";
                    if (arrays2d.ContainsKey(ldex))
                    {
                        arraysuffix += "[" + arrays2d[ldex] + "]";
                    }
                }

                // Next, if this element targets a known struct, check THAT as well, until it no longer does (or stops)...
                if (recursion.ContainsKey(ldex))
                {
                    // In an array of linked structs the offset falls in one element: its index is
                    // shown, and only the offset inside it is passed on.
                    if (arrays > 1)
                    {
                        int size = recursion[ldex].GetSize();
                        int element = offset / size;
                        arraysuffix += arrays2d.ContainsKey(ldex) ? " at [" + element / arrays2d[ldex] + "][" + element % arrays2d[ldex] + "]" : " at [" + element + "]";
                        offset = offset % size;
                    }
                    // Each linked level recurses with the remaining offset; structs that link each
                    // other in a cycle can recurse without end.
                    return name + "->" + elemnames[ldex] + arraysuffix + " >>>> " + recursion[ldex].DoFind(offset);
                }
                return name + "->" + elemnames[ldex] + arraysuffix; 

            }

            private int GetSize()
            {
                return elements;
            }

            internal string[] GetFieldStrings()
            {
                List<string> lstr = new List<string>();
                foreach(string s in entries.Values)
                {
                    lstr.Add(s);
                }
                return lstr.ToArray();
            }

            internal string GetData()
            {
                return data;
            }

            internal string GetName()
            {
                return name;
            }
        }
    }
}
