using System;
using System.Linq;
using System.Text;
using System.IO;

namespace langConvert
{
    public class Program
    {
        public static byte[] fileBuffer = null;
        public static string[] languageList = null;
        public static string currentLanguage = null;
        /// <summary>
        /// Compared against the first 8 bytes read as big endian, so the byte order here matches
        /// the file order.
        /// </summary>
        public static readonly UInt64 fileHeader = 0x4957666675313030; // File header, first 8 bytes of a language file (49 57 66 66 75 31 30 30, IWffu100)
        public static readonly string outputPath = Path.Combine(System.IO.Directory.GetCurrentDirectory(), "output"); // Path where the converted files will be created.

        static void Main(string[] file)
        {
            if (file.Length < 1)
            {
                return; // No file was given.
            }

            if(!readFile(file[0])) // Read the file the user gave us
            {
                Console.WriteLine("There was an error reading the File.\n Press any button to continue.");
                Console.ReadKey();
                return; // If the file could not be opened / read (somehow), give an error and quit the application.
            }

            // Menu numbers are indexes into this array, which follows declaration order, so index
            // 0 is ENGLISH and the last is CZECH.
            languageList = Enum.GetNames(typeof(lang.languageFlags));
            string inputName = System.IO.Path.GetFileName(file[0]);
            Console.WriteLine("File : " + inputName);
            Console.WriteLine("Current Language : " + currentLanguage);
            Console.WriteLine("\nSelect the language : ");
            Console.WriteLine("-1 > All"); // Only option outside of the 0-14 range


            foreach (string x in languageList)
            {
                Console.WriteLine(Array.IndexOf(languageList, x) + " > " + x);
            }

            while (true) // Keep asking for a language until the program is closed.
            {
                int userInput;
                // Accepts -1 for all, or any index from 0 to one below the list length; anything
                // else asks again.
                if (!(Int32.TryParse(Console.ReadLine(), out userInput) && (userInput >= -1 && userInput < languageList.Length))) // Check if input is not valid
                {
                    Console.WriteLine("Input not valid, try again!"); // Not valid
                    continue; // Restart loop
                }
                createFile(userInput, inputName); // If not invalid, call createFile()
            }

        }

        public static bool readFile(string filePath)
        {
            try
            {
                using (var stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
                {
                    Program.fileBuffer = File.ReadAllBytes(filePath); // Open the file
                }

                if (byteToUInt64(fileBuffer, 0) != fileHeader) // Check file type, if not correct return false
                {
                    return false;
                }

                // The flag is the big endian pair at offsets 23 and 24; a value that is not a single
                // declared flag gives a null name.
                currentLanguage = Enum.GetName(typeof(lang.languageFlags), byteToShort(fileBuffer, 23)); // Read and convert Language Flag from file
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                return false;
            }

            return true; // File is open and is valid
        }

        public static void createFile(int userInput, string fileName)
        {
            if (!Directory.Exists(Program.outputPath)) // Create a folder ("output") where the new language file will be created
            {
                Directory.CreateDirectory(Program.outputPath);
            }

            // Each pass names its copy after its language, so every language's copy remains on disk.
            if (userInput == -1) // If user selected All, create circle through new recursive function calls with each language
            {
                for (int i = 0; i < Program.languageList.Length; i++)
                {
                    createFile(i, languageList[i] + "_" + fileName); // RECURSIVE!
                }
                return; // Close this call to the function
            }

            string outputName = fileName; // Same filename as the input (with a language prefix under All)
            // Parsing the name back gives the flag value, e.g. GERMAN is 4, bytes 04 00 on a
            // little endian machine.
            var languageValue = BitConverter.GetBytes((UInt16)Enum.Parse(typeof(lang.languageFlags), languageList[userInput])); // Get bytes from enum value

            // Reversed to 00 04 so the file keeps big endian order, matching how byteToShort reads
            // it.
            Array.Reverse(languageValue); // Flip them (we are on little endian machines)

            // Changes the shared buffer in place, so later calls start from the last flag written.
            Array.Copy(languageValue, 0, fileBuffer, 23, 2); // Copy those bytes into place
            // The output keeps the input file name, replacing any earlier output of that name.
            File.WriteAllBytes(Path.Combine(Program.outputPath, outputName), fileBuffer); // And write all bytes into a new file

            Console.WriteLine("Successfully created : " + outputName);
        }



        /// <summary>
        /// Converts 2 big endian bytes to a short.
        /// </summary>
        public static short byteToShort(byte[] bytes, int index)
        {
            byte[] tempBytes = new byte[2]; // byte[] where we copy the bytes

            Array.Copy(bytes, index, tempBytes, 0, 2); // Copy 2 bytes in the buffer from index to tempBytes
            // Assumes a little endian host; on big endian hardware this reversal would scramble
            // the value.
            Array.Reverse(tempBytes, 0, 2); // Flip the bytes (since we are on little endian machines, but the file is big endian)

            return BitConverter.ToInt16(tempBytes, 0);
        }


        /// <summary>
        /// Converts 8 big endian bytes to a ulong.
        /// </summary>
        public static ulong byteToUInt64(byte[] bytes, int index)
        {
            byte[] tempBytes = new byte[8]; // byte[] where we copy the bytes

            Array.Copy(bytes, index, tempBytes, 0, 8); // Copy 8 bytes in the buffer from index to tempBytes
            Array.Reverse(tempBytes, 0, 8); // Flip the bytes (since we are on little endian machines, but the file is big endian)

            return BitConverter.ToUInt64(tempBytes, 0);
        }
    }
}
