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
        /// A language file: the IWffu100 header, filler, the big endian flag at 23-24 and a tail.
        /// </summary>
        static byte[] LanguageFile(byte high, byte low)
        {
            var bytes = Encoding.ASCII.GetBytes("IWffu100").Concat(Enumerable.Range(8, 15).Select(i => (byte)i)).ToList();
            bytes.AddRange(new byte[] { high, low, 0xAA, 0xBB, 0xCC });
            return bytes.ToArray();
        }

        static string NewFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Starts the built program in dir on name, types input, and reads its output until
        /// the count-th line holding until, then ends it (it keeps asking until closed).
        /// </summary>
        static string Run(string dir, string name, string input, string until, int count = 1)
        {
            var start = new ProcessStartInfo("dotnet") { WorkingDirectory = dir, RedirectStandardInput = true, RedirectStandardOutput = true };
            start.ArgumentList.Add(typeof(Program).Assembly.Location);
            start.ArgumentList.Add(name);
            using var process = Process.Start(start);
            using var timeout = new CancellationTokenSource(TimeSpan.FromSeconds(60));
            using var kill = timeout.Token.Register(() => process.Kill());
            process.StandardInput.Write(input);
            process.StandardInput.Flush();
            var output = new StringBuilder();
            string line;
            while (count > 0 && (line = process.StandardOutput.ReadLine()) != null)
            {
                output.AppendLine(line);
                if (line.Contains(until)) count--;
            }
            process.Kill();
            return output.ToString();
        }

        static string RunOn(byte[] file, string input, string until, int count, out byte[] written)
        {
            var dir = NewFolder();
            File.WriteAllBytes(Path.Combine(dir, "german.lng"), file);
            var output = Run(dir, "german.lng", input, until, count);
            written = File.ReadAllBytes(Path.Combine(dir, "output", "german.lng"));
            return output;
        }

        [Fact]
        public void OpenShowsNameCurrentLanguageAndMenu()
        {
            var dir = NewFolder();
            File.WriteAllBytes(Path.Combine(dir, "german.lng"), LanguageFile(0x00, 0x04));

            var output = Run(dir, "german.lng", "", "14 > CZECH");

            Assert.Contains("File : german.lng\n", output);
            Assert.Contains("Current Language : GERMAN\n", output);
            Assert.Contains("-1 > All\n0 > ENGLISH\n1 > FRENCH\n", output);
        }

        [Fact]
        public void RefusesWhatIsNotALanguageFile()
        {
            var dir = NewFolder();
            var wrongHeader = LanguageFile(0x00, 0x04);
            wrongHeader[0] = (byte)'X';
            File.WriteAllBytes(Path.Combine(dir, "wrong.lng"), wrongHeader);
            File.WriteAllBytes(Path.Combine(dir, "empty.lng"), new byte[0]);
            File.WriteAllBytes(Path.Combine(dir, "short.lng"), LanguageFile(0x00, 0x04).Take(13).ToArray());

            foreach (var name in new[] { "wrong.lng", "missing.lng", "empty.lng", "short.lng" })
            {
                Assert.False(Program.readFile(Path.Combine(dir, name)), name);
            }
            Assert.Contains("There was an error reading the File.", Run(dir, "wrong.lng", "", "There was an error"));
        }

        [Fact]
        public void ConvertsToOneLanguage()
        {
            var input = LanguageFile(0x00, 0x04);

            var output = RunOn(input, "1\n", "Successfully created", 1, out var written);

            Assert.Contains("Successfully created : german.lng", output);
            input[23] = 0x00;
            input[24] = 0x02; // FRENCH
            Assert.Equal(input, written);
        }

        [Fact]
        public void AllWritesEveryLanguageAndLeavesTheLast()
        {
            var input = LanguageFile(0x00, 0x04);

            var output = RunOn(input, "-1\n", "Successfully created : german.lng", 15, out var written);

            Assert.Equal(15, output.Split('\n').Count(l => l == "Successfully created : german.lng"));
            input[23] = 0x40;
            input[24] = 0x00; // CZECH
            Assert.Equal(input, written);
        }

        [Fact]
        public void BadMenuInputAsksAgain()
        {
            var input = LanguageFile(0x00, 0x04);

            var output = RunOn(input, "word\n\n15\n3\n", "Successfully created", 1, out var written);

            Assert.Equal(3, output.Split('\n').Count(l => l == "Input not valid, try again!"));
            Assert.Equal(0x08, written[24]); // ITALIAN
        }
    }
}
