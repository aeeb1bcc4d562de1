/*
 * Each test hands source text to CompileAndRun, which runs the external compiler under mono in a
 * new temporary directory and, only after a successful compile, runs the produced Output.exe
 * there. It returns both captured stdout texts. The tests then check compiler messages with
 * substring matches and program output line by line through Lines. The compiler's location comes
 * from the test assembly's metadata. Tests share no state besides that setting, since each run
 * gets its own directory.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace CSharp.Tests
{
    public class CompilerTests
    {
        // Runs the compiler under mono in a fresh working directory, as its own process, because
        // the compiler keeps its tokens in static fields. Where the compile succeeds, Output.exe
        // is run there too; otherwise the program's output is null.
        static (string compiler, string program) CompileAndRun(string source)
        {
            // First throws if the assembly has no metadata entry with the key CompilerPath. Its
            // value becomes mono's first argument, so mono runs the compiler itself.
            string compilerPath = typeof(CompilerTests).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                .First(a => a.Key == "CompilerPath").Value;
            // Every call gets a new uniquely named directory, so runs never share a program.txt or
            // an Output.exe.
            string workDir = Directory.CreateTempSubdirectory("codeonlywindow").FullName;
            string arguments = compilerPath;
            // With a null source, no file argument is passed and the compiler runs with no program
            // at all, which the failed-compile test relies on.
            if (source != null)
            {
                File.WriteAllText(Path.Combine(workDir, "program.txt"), source);
                arguments += " program.txt";
            }
            string compiler = RunMono(arguments, workDir);
            string program = null;
            // Success is recognised only by this exact text, so any other result, including a
            // failed compile, leaves program null.
            if (compiler.Contains("Compile Success with 0 errors"))
                program = RunMono("Output.exe", workDir);
            Directory.Delete(workDir, true);
            return (compiler, program);
        }

        static string RunMono(string arguments, string workDir)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", arguments);
            start.WorkingDirectory = workDir;
            start.Environment["TERM"] = "dumb";
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                // Closing the child's input means a program that reads from the console sees end
                // of stream instead of waiting forever.
                process.StandardInput.Close();
                // Reading to the end before WaitForExit keeps a child that fills the output pipe
                // from blocking while the test waits. Standard error is not redirected, so only
                // stdout is captured.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        static string[] Lines(string text)
        {
            // Trimming strips any '\r' and whitespace, and empty lines are dropped. For example,
            // "3\r\n\n12\n" gives ["3", "12"], so blank output lines never appear in expected
            // arrays.
            return text.Split('\n', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
        }

        [Fact]
        public void ExampleCompilesAndRuns()
        {
            string example = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "hello.txt"));
            var (compiler, program) = CompileAndRun(example);
            Assert.Contains("Compile Success with 0 errors", compiler);
            Assert.Equal(new[] { "hello world", "1", "2", "3" }, Lines(program));
        }

        [Fact]
        public void FailedCompileReportsErrorsAndTranslatedCode()
        {
            var (compiler, program) = CompileAndRun(
                "מחלקה תוכנית {\n ראשית {\n  כתוב_שורה ( לא_מוגדר ) :\n }\n}\n");
            Assert.Null(program);
            // The error line must name the identifier as the compiler translated it, not as it was
            // written.
            Assert.Contains(Lines(compiler), line => line.StartsWith("**ERROR!!**") && line.Contains("`kt_nudsr'"));
            Assert.Contains("Compile Failed. Errors Amount = 1", compiler);
            Assert.Contains("Code in c = using System;", compiler);
            Assert.Contains("Console.WriteLine( kt_nudsr ) ;} } }", compiler);

            // The second run passes no source file, and the output must report one error for the
            // missing static Main.
            var (noArgument, _) = CompileAndRun(null);
            Assert.Contains("does not contain a static `Main' method", noArgument);
            Assert.Contains("Compile Failed. Errors Amount = 1", noArgument);
        }

        [Fact]
        public void ModifiersMemberKeywordsControlFlowAndThreads()
        {
            string source = string.Join("\n",
                "מחלקה ציבורית תוכנית {",
                "  מספר סטטי מונה = 0 :",
                "  מספר ראשון = 1 : סטטי מספר שני = 2 : ציבורי סטטי מחרוזת שלישי = \"y\" :",
                "  פונקציה סטטית עבודה ( ) {",
                "    מונה = מונה + 1 :",
                "    כתוב_שורה ( \"worker\" ) :",
                "  }",
                "  ראשית {",
                "    מחרוזת שם = \"abc\" :",
                "    כתוב_שורה ( שם אורך ) :",
                "    רשימה < מספר > רש = צור רשימה < מספר > ( ) :",
                "    רש הוסף ( 5 ) :",
                "    רש הוסף ( למספר ( \"7\" ) ) :",
                "    כתוב_שורה ( רש [ 0 ] + רש [ 1 ] ) :",
                "    אקראי ר = צור אקראי ( 1 ) :",
                "    מספר ק = ר בתחום ( 1 , 2 ) :",
                "    כתוב_שורה ( ק ) :",
                "    בוליאן ב = כן :",
                "    אם ( ב == לא ) כתוב_שורה ( \"no\" ) : אחרת כתוב_שורה ( \"yes\" ) :",
                "    בשביל ( מספר י = 0 : י < 3 : י ++ ) כתוב ( י ) :",
                "    כתוב_שורה ( ) :",
                "    מתג ( ק ) { מצב (1): כתוב_שורה ( \"one\" ) : שבור : }",
                "    עבודה תמשיך_בלי_לחכות :",
                "    א0.Start ( ) :",
                "    א0.Join ( ) :",
                "    כתוב_שורה ( מונה ) :",
                "    כתוב_שורה ( שני + שלישי ) :",
                "    צבע_קדמי = צבע_קונסולה .Red :",
                "  }",
                "}");
            var (compiler, program) = CompileAndRun(source);
            Assert.Contains("Compile Success with 0 errors", compiler);
            // Worked trace of the expected output: "abc" has length 3, and 5 plus the parsed "7"
            // is 12. A Random seeded with 1, drawn in the range 1 to 2 with the upper bound
            // exclusive, can only give 1. The loop prints 0, 1 and 2 on one line before the empty
            // WriteLine. The worker thread prints "worker" and raises the counter to 1. Then 2
            // joined with "y" gives "2y". The colour assignment prints nothing.
            Assert.Equal(new[] { "3", "12", "1", "yes", "012", "one", "worker", "1", "2y" }, Lines(program));
        }

        [Fact]
        public void TypeKeywordsTakeModifiersAndWarningsDoNotFailTheBuild()
        {
            string source = string.Join("\n",
                "רשומה ציבורית צבעים { אדום , ירוק }",
                "מבנה ציבורי נקודה { מספר ציבורי א : }",
                "ממשק ציבורי צורה { }",
                "מחלקה ציבורית תוכנית {",
                "  ראשית {",
                "    צבע_קונסולה צבע = צבע_קונסולה .Red :",
                "    כתוב_שורה ( צבע ) :",
                "    מתג ( 1 ) { מצב 1: כתוב_שורה ( \"one\" ) : שבור : }",
                "    כתוב_שורה ( צבעים .אדום ) :",
                "    מספר נ = 5 :",
                "  }",
                "}");
            var (compiler, program) = CompileAndRun(source);
            Assert.Contains("Compile Success with 0 errors", compiler);
            // "tsuo" is the enum member as the compiler names it in output. The unused local
            // number must not stop the compile from succeeding.
            Assert.Equal(new[] { "Red", "one", "tsuo" }, Lines(program));
        }
    }
}
