/*
 * Keeps imported puzzle collections in a GameData dataset stored as an XML file under a Settings
 * folder beside the calling assembly. Each puzzle operation reloads that file from disk and works
 * on the dataset in memory; Import, RenameLevel and DeleteLevelFolder then write the whole dataset
 * back, so no state is kept between calls. Import parses a puzzle XML file into new Level and
 * Imprinted rows numbered after the highest stored ids, and the Add methods copy stored rows into
 * a dataset supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Reflection;
using Close.Data;
using Close.Properties;


namespace Close.Classes
{
    class PuzzleImporter
    {
        static string[] descriptionLines;


        /// <summary>
        /// The save runs only after LoadXml returns, so a thrown exception leaves the stored file
        /// as it was. The extension test is case-sensitive: "a.kclosesudoku" is read as killer,
        /// "a.KCLOSESUDOKU" as classic.
        /// </summary>
        public void Import(string filePath) //po execptionu se neprenese zadne upravy
        {
            FileInfo fileInfo = new FileInfo(filePath);
            GameData nextValues = LoadImportedPuzzlesValues();
            LoadXml(filePath,fileInfo.Extension.TrimStart(new char[] { '.' }) == KillerSudokuImportFileExtension, ref nextValues);
            SaveImportedValues(nextValues);
        }

        private void LoadXml(string filePath, bool isKiller, ref GameData imported)
        {
            string titleName = string.Empty;
            // New level ids start one above the highest stored level and game ids one above the
            // highest stored game; lid is a byte, so incrementing past 255 wraps to 0.
            byte lid = imported.GetMaxGameLevel();
            lid++;
            ushort gameId = (ushort)(imported.GetMaxGameId() + 1);
            bool isRootValid = false;

			XmlTextReader textReader = null;
			try
			{
				textReader = new XmlTextReader(filePath);
				// With no resolver, external DTDs and entities named in the file are not fetched.
				textReader.XmlResolver = null;
				// Read until end of file
				while (textReader.Read())
				{
                    if (textReader.NodeType == XmlNodeType.Element && textReader.IsStartElement())
                    {
                        // Names are lower-cased, so element matching ignores case; the root must
                        // match the file kind and come before any other element, or the import
                        // throws.
                        if ((textReader.Name.ToLower() == "opensudoku" && !isKiller) || (textReader.Name.ToLower() == "klosesudoku" && isKiller == true))
                        {
                            isRootValid = true;
                        }
                        else
                        {
                            if (!isRootValid)
                            {
                                throw new Exception(Resources.ImportRootMissing);
                            }
                            if (textReader.Name.ToLower() == "name")
                            {
                                GameData.LevelRow dr = imported.Level.NewLevelRow();
                                dr.lid = lid;     
                                // Steps to the node inside the name element and takes its value as
                                // the level title.
                                textReader.Read();
                                dr.title = titleName = textReader.Value;
                                if (isKiller)
                                {
                                    dr.gameType = Convert.ToByte(GameData.GameTypePossibilities.killer);
                                }
                                else
                                {
                                    dr.gameType = Convert.ToByte(GameData.GameTypePossibilities.classic);
                                }
                                imported.Level.Rows.Add(dr);
                                lid++;
                            }

                            if (textReader.Name.ToLower() == "game")
                            {
                                // A game element before any name element has no level to belong to
                                // and stops the import.
                                if (string.IsNullOrEmpty(titleName))
                                {
                                    throw new Exception(Resources.ImportLevelMissing);
                                }
                                // Every attribute called data, in any case, becomes its own
                                // Imprinted row with the next game id; other attributes are
                                // skipped.
                                while (textReader.MoveToNextAttribute())
                                {
                                    if (textReader.Name.ToLower() == "data")
                                    {
                                        GameData.ImprintedRow dr = imported.Imprinted.NewImprintedRow();
                                        dr.gid = gameId;
                                        if (isKiller)
                                        {
                                            dr.values = ProcessValuesFromKiller(textReader.Value);
                                        }
                                        else
                                        {
                                            dr.values = textReader.Value;
                                        }
                                        // lid was already advanced past the latest name element,
                                        // so lid - 1 ties each game to the nearest level above it
                                        // in the file.
                                        dr.lid = (byte)(lid - 1);
                                        imported.Imprinted.Rows.Add(dr);
                                        gameId++;
                                    }
                                }
                            }
                        }
                    }
				}
			}
			finally
			{
				// Runs on success and on failure, so the file handle is released before an
				// exception leaves the method.
				if (textReader != null)
				{
					textReader.Close();
				}
			}
        }

		public void AddAllGameLevelesFromImported(ref GameData current)
		{
			//curren dataset must be new with null values !!!!!!!!!!!!!!!!
			GameData nextValues = LoadImportedPuzzlesValues();
			// Merge adds the stored level rows into the caller's Level table.
			current.Level.Merge(nextValues.Level); //slouci se do jedne Level tabulky
		}

		public void AddValuesFromImported(ref GameData current, int level)
		{
			//curren dataset must be new with null values !!!!!!!!!!!!!!!!
			GameData nextValues = LoadImportedPuzzlesValues();
			// For level 3 the filter text is "lid = 3"; ImportRow copies each matching row into
			// the caller's Imprinted table.
			foreach (DataRow rs in nextValues.Imprinted.Select("lid = " + level.ToString()))
			{
				GameData.ImprintedRow dr = (GameData.ImprintedRow)rs;
                current.Imprinted.ImportRow(dr);
			}
		}

		public GameData GetAllValuesFromImported()
		{
			return (LoadImportedPuzzlesValues());
		}

		public string ImportedPuzzlesFile
		{
			get
			{
                // The directory is the one of the calling assembly, read from its CodeBase
                // address.
                string codeBase = Assembly.GetCallingAssembly().GetName().CodeBase;
                string exeFolder = Path.GetDirectoryName(new Uri(codeBase).LocalPath);
				if (!Directory.Exists(exeFolder))
				{
					Directory.CreateDirectory(exeFolder);
				}
				return Path.Combine(exeFolder, "Settings\\puzzles.bin");
			}
		}

		private GameData LoadImportedPuzzlesValues()
        {
            string file = ImportedPuzzlesFile;
            GameData retVal = new GameData();

            // A missing file yields an empty dataset, so callers always get a non-null GameData.
            if (File.Exists(file))
			{
				retVal.ReadXml(file);
			}

            // vraci se vzdy neco
            return retVal;
		}

		private void SaveImportedValues(GameData importedValues)
		{
			importedValues.WriteXml(ImportedPuzzlesFile);
		}
        public void RenameLevel(byte lid, string newName)
        {
            GameData importedValues = LoadImportedPuzzlesValues();
            // FindBylid returns null for an unknown id, so the assignment then throws and nothing
            // is saved.
            importedValues.Level.FindBylid(lid).title = newName;
            SaveImportedValues(importedValues); //zapsani dat
        }

        public void DeleteLevelFolder(byte lid)
        {
			List<ushort> removingIds;
            GameData importedValues = LoadImportedPuzzlesValues();
            // The ids returned here are passed to GameDatabase.DeleteAllAboutGameFolder only after
            // the file has been saved.
            removingIds = importedValues.Imprinted.DeleteRows(lid);
            importedValues.Level.FindBylid(lid).Delete();
            SaveImportedValues(importedValues); //zapsani dat
			GameDatabase.DeleteAllAboutGameFolder(removingIds);
        }

		/// <summary>
		/// Compared with the file extension after its leading dot is trimmed.
		/// </summary>
		public const string KillerSudokuImportFileExtension = "kclosesudoku";

		private string ProcessValuesFromKiller(string values)
		{

			return (values);
		}

    }
}
