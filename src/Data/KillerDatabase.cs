using System;
using System.Collections;
using System.IO;
using Close.Classes;

namespace Close.Data
{
    class KillerDatabase
    {
        public static KillerData[] LoadKillerData(ushort gameId)
        {
            // memory stream with data
            Stream stream = new MemoryStream();
            // Game id 91 uses the built-in demo layout instead of the database.
            if (gameId == 91) // data pro demo soudoku :)
            {
                byte[] buffer = Convert.FromBase64String("AAQBAIAUFgIAAP7ADBEBAIAeFQMAAACAAAAoFwMAgAEAAQA8EQEAgFAGAgAA/4A9EgIAAACAAggCAAAAACoQAgAA/8BSFgIAAP7ADRcCAID/gBgNAgAA/4AiEgIAwAAAQAwCAMABAAUIAgAAAAAtFAIAAP/ANw4BAIBVGAIAAP+AEAUCAAAAABoFAgAAAABCEwMAAACAAQAHFgIAAACAHAsBAIAlGAIAwAEAVwcCAAAAADoGAQCA");
                stream.Write(buffer, 0, buffer.Length); //zapsani do streamu
            }
            else
            {
                byte[] buffer = GameDatabase.GamesData.GetImprintedRawDataForKiller(gameId);
                stream.Write(buffer, 0, buffer.Length); //zapsani do streamu
            }
            // Rewinds to the start after writing; otherwise the reads below would begin at the
            // end.
            stream.Position = 0; //nastavi se odkaz streamu na zacatek, jinak data nejsou konvertovana
            //stream with data from database
            int endOfStream = (int)stream.Length;

            // predpokladam start = 0
            int start = 0;
            ArrayList arrLst = new ArrayList();
            // Each record is two header bytes, a count byte n, then 2n bytes. The whole 3 + 2n
            // bytes go to KillerData; n = 3 gives 9 bytes.
            while (start < endOfStream)
            {
                byte lengthOfBytesToRead, beginByte1, beginByte2;
                beginByte1 = (byte)stream.ReadByte(); //H
                beginByte2 = (byte)stream.ReadByte(); //H
                lengthOfBytesToRead = (byte)stream.ReadByte(); //B

                byte[] buffer = new byte[lengthOfBytesToRead * 2 + 3];
                buffer[0] = beginByte1;
                buffer[1] = beginByte2;
                buffer[2] = lengthOfBytesToRead;

                stream.Read(buffer, 3, lengthOfBytesToRead * 2);
                start = start + 3 + lengthOfBytesToRead * 2;
                arrLst.Add(new KillerData(buffer));
            }
            // The result holds exactly as many entries as records read.
            return (KillerData[])arrLst.ToArray(typeof(KillerData));
        }
    }
}
