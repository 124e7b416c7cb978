/*
 * Tests a console program that rewrites the two-byte language flag of a language file. Each test
 * starts the built program as a separate dotnet process in a fresh temp folder, types menu choices
 * on standard input and reads standard output until an expected line appears. The tests then check
 * the printed text, or compare the file written under the output folder byte for byte with the
 * input after patching its flag bytes. One test also calls Program.readFile directly on broken
 * files.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

namespace langConvert.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// A language file: the IWffu100 header, filler, GERMAN (00 04) at 23-24 and a tail.
        /// </summary>
        static byte[] GermanFile() =>
            Encoding.ASCII.GetBytes("IWffu100").Concat(Enumerable.Range(8, 15).Select(i => (byte)i)).Concat(new byte[] { 0x00, 0x04, 0xAA, 0xBB, 0xCC }).ToArray();

        /// <summary>
        /// Starts the built program in a new folder on a copy of file named german.lng, types
        /// input, and reads its output until the count-th line holding until, then ends it (it
        /// keeps asking until closed).
        /// </summary>
        static string Run(byte[] file, string input, string until, out string dir, int count = 1)
        {
            dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(Path.Combine(dir, "german.lng"), file);
            // The assembly path is the first argument, so dotnet runs the built program, and the
            // relative german.lng resolves against WorkingDirectory.
            var start = new ProcessStartInfo("dotnet", new[] { typeof(Program).Assembly.Location, "german.lng" }) { WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true };
            using var process = Process.Start(start);
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(60));
            // After 60 seconds the process is killed, which ends a blocked ReadLine with null so
            // the test cannot hang forever.
            using var kill = timeout.Token.Register(() => process.Kill());
            process.StandardInput.Write(input);
            process.StandardInput.Flush();
            var output = new StringBuilder();
            string line;
            // Stops once count matching lines have been seen, or when the output stream ends.
            while (count > 0 && (line = process.StandardOutput.ReadLine()) != null)
            {
                output.AppendLine(line);
                if (line.Contains(until)) count--;
            }
            // The program never exits by itself, so it is killed instead of awaited.
            process.Kill();
            return output.ToString();
        }

        static byte[] Written(string dir, string name = "german.lng") => File.ReadAllBytes(Path.Combine(dir, "output", name));

        [Fact]
        public void OpenShowsNameCurrentLanguageAndMenu()
        {
            var output = Run(GermanFile(), "", "14 > CZECH", out _);

            Assert.Contains("File : german.lng\n", output);
            Assert.Contains("Current Language : GERMAN\n", output);
            // The menu numbers All as -1 and the languages from 0, so 1 selects FRENCH.
            Assert.Contains("-1 > All\n0 > ENGLISH\n1 > FRENCH\n", output);
        }

        [Fact]
        public void RefusesWhatIsNotALanguageFile()
        {
            var wrongHeader = GermanFile();
            wrongHeader[0] = (byte)'X';

            Assert.Contains("There was an error reading the File.", Run(wrongHeader, "", "There was an error", out var dir));
            // The temp folder outlives the killed process, so readFile can be called in-process on
            // the same files.
            Assert.False(Program.readFile(Path.Combine(dir, "german.lng")), "wrong header");
            Assert.False(Program.readFile(Path.Combine(dir, "missing.lng")), "missing file");
            File.WriteAllBytes(Path.Combine(dir, "german.lng"), new byte[0]);
            Assert.False(Program.readFile(Path.Combine(dir, "german.lng")), "empty file");
            // Thirteen bytes are the 8-byte header plus 5 filler bytes, ending before the flag at
            // offsets 23-24.
            File.WriteAllBytes(Path.Combine(dir, "german.lng"), GermanFile().Take(13).ToArray());
            Assert.False(Program.readFile(Path.Combine(dir, "german.lng")), "header and 5 bytes");
        }

        [Fact]
        public void ConvertsToOneLanguage()
        {
            var input = GermanFile();

            var output = Run(input, "1\n", "Successfully created", out var dir);

            Assert.Contains("Successfully created : german.lng", output);
            // Only the flag changes, stored big-endian: FRENCH is 0x0002.
            input[23] = 0x00;
            input[24] = 0x02; // FRENCH
            Assert.Equal(input, Written(dir));
        }

        [Fact]
        public void AllWritesEveryLanguageToItsOwnFile()
        {
            var input = GermanFile();

            // A count of 15 waits for one success line per language.
            var output = Run(input, "-1\n", "Successfully created : ", out var dir, 15);

            var languages = new[] { "ENGLISH", "FRENCH", "GERMAN", "ITALIAN", "SPANISH", "BRITISH", "RUSSIAN", "POLISH", "KOREAN", "TAIWANESE", "JAPANESE", "CHINESE", "THAI", "LEET", "CZECH" };
            for (int i = 0; i < languages.Length; i++) // Flag of language i is 1 << i
            {
                Assert.Contains("Successfully created : " + languages[i] + "_german.lng\n", output);
                // High byte first, for example LEET at i = 13 gives 1 << 13 = 0x2000, so the bytes
                // are 0x20 then 0x00. GERMAN at i = 2 gives 0x0004, the same as the original file.
                input[23] = (byte)((1 << i) >> 8);
                input[24] = (byte)(1 << i);
                Assert.Equal(input, Written(dir, languages[i] + "_german.lng"));
            }
        }

        [Fact]
        public void BadMenuInputAsksAgain()
        {
            var input = GermanFile();

            // A non-number, an empty line and an out-of-range 15 are each rejected, then 3 selects
            // ITALIAN, so 1 << 3 = 0x08 is the low flag byte.
            var output = Run(input, "word\n\n15\n3\n", "Successfully created", out var dir);

            Assert.Equal(3, output.Split('\n').Count(l => l == "Input not valid, try again!"));
            Assert.Equal(0x08, Written(dir)[24]); // ITALIAN
        }
    }
}
