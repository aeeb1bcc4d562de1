/*
 * Reads the file named by the first argument, splits it into whitespace-separated tokens,
 * translates each token into C# text and compiles the result into an executable, printing either
 * the errors or a success line. Main fills Tokkens and then calls translateCodeToC, which reads
 * Tokkens and overwrites Code. So Code first holds the raw input and later the generated source
 * that is compiled. Keyword tokens become fixed C# text. Every other token is copied one character
 * at a time through hebToCsConvert. Some keywords rewrite the tail of Code that the previous token
 * produced.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using Microsoft.CSharp;
using System.CodeDom.Compiler;

namespace CSharp
{
    class CodeOnlyWindow
    {
        /// <summary>
        /// Holds the raw input text until translateCodeToC replaces it with the generated C#
        /// source; that source is compiled and, on failure, printed in full.
        /// </summary>
        static string Code = "";
        /// <summary>
        /// Tokens of the input in their original order; filled once by Main and read only by
        /// translateCodeToC, so it must be filled before translation runs.
        /// </summary>
        static List<string> Tokkens = new List<string>();

        [Obsolete]
        static void Main(string[] args)
        {
            // Window and buffer are both set to 50 columns by 20 rows, so the buffer is no larger
            // than what is visible.
            Console.SetWindowSize(50, 20);
            Console.SetBufferSize(50, 20);
            // With no argument Code stays empty, Tokkens stays empty, and the translation contains
            // only the header and the closing brace.
            if (args.Length != 0)
                Code = File.ReadAllText(args[0]);
            // \S+ treats spaces, tabs and line breaks alike as separators, and punctuation
            // touching a word stays in that token. For example, "x:" is a single token, so it
            // misses the ":" case and goes through the default branch unchanged.
            Regex r = new Regex(@"\S+");
            foreach (Match item in r.Matches(Code))
                Tokkens.Add(item.Value);
            // Must come after tokenizing; it discards the input text held in Code.
            translateCodeToC();
            CSharpCodeProvider provider = new CSharpCodeProvider();
            // CreateCompiler is marked obsolete in the framework, and the Obsolete attribute on
            // Main keeps calls inside it from raising that warning.
            ICodeCompiler compiler = provider.CreateCompiler();
            CompilerParameters cp = new CompilerParameters();
            cp.GenerateExecutable = true;
            // These three references match the using directives that translateCodeToC writes at
            // the top of the generated source.
            cp.ReferencedAssemblies.Add("System.dll");
            cp.ReferencedAssemblies.Add("System.Drawing.dll");
            cp.ReferencedAssemblies.Add("System.Threading.dll");
            // Written relative to the current working directory.
            cp.OutputAssembly = "Output.exe";
            // Compiles the translated text in Code, not the input file.
            CompilerResults results = compiler.CompileAssemblyFromSource(cp, Code);
            Console.ForegroundColor = ConsoleColor.Green;
            // Errors includes warnings, so HasErrors, not the count, decides whether the build
            // failed.
            if (results.Errors.HasErrors)
            {
                // Each entry gets a red tag followed by its message in white.
                foreach (CompilerError CompErr in results.Errors)
                {
                    Console.ForegroundColor = ConsoleColor.Red;
                    Console.Write("**ERROR!!** ");
                    Console.ForegroundColor = ConsoleColor.White;
                    Console.WriteLine(CompErr.ErrorText);
                }
                Console.WriteLine();
                Console.ForegroundColor = ConsoleColor.Red;
                Console.Write("Compile Failed. ");
                Console.ForegroundColor = ConsoleColor.White;
                // Count includes warnings as well as errors, so it can be larger than the number
                // of failing lines.
                Console.WriteLine("Errors Amount = " + results.Errors.Count);
                // Prints the whole generated source so that a compiler message can be matched
                // against the translated text.
                Console.WriteLine("Code in c = " + Code);
            }
            else
                Console.WriteLine("Compile Success with 0 errors");
            // Keeps the console open until a key is pressed.
            Console.ReadKey();
        }
        /// <summary>
        /// Builds the generated source in one pass over Tokkens. ":" becomes ";", each keyword
        /// becomes its fixed C# text, and each other token is letter-mapped and followed by a
        /// space. Modifier, thread and member-access keywords cut text off the end of Code before
        /// appending.
        /// </summary>
        static void translateCodeToC()
        {
            // Numbers each generated thread variable, giving t0, t1 and so on in order of
            // appearance, so that several declarations in one scope don't clash.
            int timesmthreadused = 0;
            // Starts the output with the using directives and an open namespace, which is closed
            // only after the loop. The input must therefore supply its own class declarations.
            Code = "using System; using System.Threading; using System.Drawing; namespace ZENVORIA { ";
            string clastentry = "";
            for (int i = 0; i < Tokkens.Count; i++)
            {
                // clastentry is handed to lastentry and cleared, so it remembers only the token
                // just before this one. A token that does not set it leaves nothing behind.
                string lastentry = clastentry;
                clastentry = "";
                switch (Tokkens[i])
                {
                    // The colon serves as the statement terminator in the input.
                    case ":":
                        Code += ";";
                        break;
                    case "בוליאן":
                        Code += "bool ";
                        clastentry = "bool ";
                        break;
                    case "מספר":
                        Code += "int ";
                        clastentry = "int ";
                        break;
                    case "עשרוני":
                        Code += "double ";
                        clastentry = "double ";
                        break;
                    case "מחרוזת":
                        Code += "string ";
                        clastentry = "string ";
                        break;
                    case "אות":
                        Code += "char ";
                        clastentry = "char ";
                        break;
                    // var does not set clastentry, so a modifier after it is only appended.
                    case "משתנה":
                        Code += "var ";
                        break;
                    case "אוביקט":
                        Code += "object ";
                        clastentry = "object ";
                        break;
                    case "צבע_קונסולה":
                        Code += "ConsoleColor ";
                        clastentry = "ConsoleColor ";
                        break;
                    case "אקראי":
                        Code += "Random ";
                        clastentry = "Random ";
                        break;
                    case "מחלקה":
                        Code += "class ";
                        clastentry = "class ";
                        break;
                    case "פונקציה":
                        Code += "void ";
                        clastentry = "void ";
                        break;
                    case "מבנה":
                        Code += "struct ";
                        clastentry = "struct ";
                        break;
                    case "רשימה":
                        Code += "System.Collections.Generic.List ";
                        clastentry = "System.Collections.Generic.List ";
                        break;
                    case "ממשק":
                        Code += "interface ";
                        clastentry = "interface ";
                        break;
                    case "רשומה":
                        Code += "enum ";
                        clastentry = "enum ";
                        break;
                    // Emits a complete entry-point signature with a fixed parameter name, so the
                    // input writes only the body after it.
                    case "ראשית":
                        Code += "static void Main(string[] eucQ_pqj)";
                        break;
                    case "למספר":
                        Code += "int.Parse";
                        break;
                    case "כתוב":
                        Code += "Console.Write";
                        break;
                    case "כתוב_שורה":
                        Code += "Console.WriteLine";
                        break;
                    case "קרא":
                        Code += "Console.ReadKey";
                        break;
                    case "קרא_שורה":
                        Code += "Console.ReadLine";
                        break;
                    case "גודל_חלון":
                        Code += "Console.SetWindowSize";
                        break;
                    case "גודל_חוצץ":
                        Code += "Console.SetBufferSize";
                        break;
                    case "צבע_קדמי":
                        Code += "Console.ForegroundColor";
                        break;
                    case "צבע_אחורי":
                        Code += "Console.BackgroundColor";
                        break;
                    case "נקה":
                        Code += "Console.Clear";
                        break;
                    case "אפס_צבעים":
                        Code += "Console.ResetColor";
                        break;
                    case "סמן_מיקום":
                        Code += "Console.SetCursorPosition";
                        break;
                    case "סמן_גלוי":
                        Code += "Console.CursorVisible";
                        break;
                    case "סמן_גודל":
                        Code += "Console.CursorSize";
                        break;
                    case "תמשיך_בלי_לחכות":
                        // lastentry is always either empty or the exact text most recently
                        // appended to Code, so cutting lastentry.Length characters off the end
                        // removes just that token. With an empty lastentry nothing is removed and
                        // ThreadStart receives an empty argument.
                        Code = Code.Remove(Code.Length - lastentry.Length, lastentry.Length);
                        // Example: for the tokens "run" and the thread keyword, "run " is emitted
                        // first and then cut away, giving "Thread t0 = new Thread(new
                        // ThreadStart(run ))".
                        Code += "Thread t" + timesmthreadused + " = new Thread(new ThreadStart(" + lastentry + "))";
                        // Incremented after use, so the first thread is t0.
                        timesmthreadused++;
                        break;
                    case "השעה_במילי":
                        Code += "DateTime.Now.Millisecond";
                        break;
                    case "כאשר":
                        Code += "while";
                        break;
                    case "בשביל":
                        Code += "for";
                        break;
                    case "מתג":
                        Code += "switch";
                        break;
                    case "מצב":
                        Code += "case ";
                        break;
                    case "שבור":
                        Code += "break";
                        break;
                    case "אם":
                        Code += "if";
                        break;
                    case "אחרת":
                        Code += "else ";
                        break;
                    case "סטטי":
                    case "סטטית":
                        // A modifier written after its type is moved in front of it. For example,
                        // "מספר סטטי" first emits "int " and then becomes "static int ". If the
                        // previous token was not remembered, lastentry is empty and only "static
                        // " is appended.
                        Code = Code.Remove(Code.Length - lastentry.Length, lastentry.Length);
                        Code += "static ";
                        Code += lastentry;
                        break;
                    case "ציבורי":
                    case "ציבורית":
                        Code = Code.Remove(Code.Length - lastentry.Length, lastentry.Length);
                        // Works like the static case except for the leading space. "מספר" followed
                        // by "ציבורי" turns "int " into " public int ".
                        Code += " public ";
                        Code += lastentry;
                        break;
                    // Not moved in front of the previous token, so this modifier must already come
                    // before its type in the input.
                    case "שמור":
                        Code += "protected ";
                        break;
                    case "פרטי":
                        Code += "private ";
                        break;
                    case "השתמש":
                        Code += "using ";
                        break;
                    case "צור":
                        Code += "new ";
                        break;
                    // No trailing space is added, so whatever follows, such as the colon turned
                    // into ";", attaches directly.
                    case "קבל":
                        Code += "get";
                        break;
                    case "אחסן":
                        Code += "set";
                        break;
                    case "בצע":
                        Code += "do ";
                        break;
                    case "החזר":
                        Code += "return ";
                        break;
                    case "כן":
                        Code += "true ";
                        break;
                    case "לא":
                        Code += "false ";
                        break;
                    case "אורך":
                        // Drops the last character of Code, which after a default token is its
                        // trailing space. For example, "arr" followed by "אורך" yields
                        // "arr.Length".
                        Code = Code.Remove(Code.Length - 1, 1);
                        Code += ".Length";
                        break;
                    case "הוסף":
                        // Same cut as the length case, so "items" followed by "הוסף" yields
                        // "items.Add".
                        Code = Code.Remove(Code.Length - 1, 1);
                        Code += ".Add";
                        break;
                    case "בתחום":
                        // Same cut again, so "rnd" followed by "בתחום" yields "rnd.Next".
                        Code = Code.Remove(Code.Length - 1, 1);
                        Code += ".Next";
                        break;
                    default:
                        // clastentry was cleared at the top of the loop, so it holds only this
                        // token's converted text plus the trailing space. The cut in the modifier
                        // and thread cases depends on that.
                        for (int j = 0; j < Tokkens[i].Length; j++)
                        {
                            // Characters outside the letter table, such as Latin letters, digits
                            // and punctuation, pass through unchanged. A token like "x=5" is
                            // therefore copied as is.
                            Code += hebToCsConvert(Tokkens[i][j]);
                            clastentry += hebToCsConvert(Tokkens[i][j]);
                        }
                        Code += " ";
                        clastentry += " ";
                        break;
                }
            }
            // Closes the namespace opened in the header.
            Code += "}";
        }
        /// <summary>
        /// Maps single characters. Each listed Hebrew letter returns a different Latin letter, so
        /// distinct Hebrew words stay distinct identifiers, and every unlisted character is
        /// returned as it is.
        /// </summary>
        static char hebToCsConvert(char hebIn)
        {
            switch (hebIn)
            {
                // Placing default first does not affect matching; a C# switch selects the matching
                // case label wherever it appears.
                default:
                    return hebIn;
                case 'ק':
                    return 'e';
                case 'ר':
                    return 'r';
                case 'א':
                    return 't';
                case 'ט':
                    return 'y';
                case 'ו':
                    return 'u';
                case 'ן':
                    return 'i';
                case 'ם':
                    return 'o';
                case 'פ':
                    return 'p';
                case 'ש':
                    return 'a';
                case 'ד':
                    return 's';
                case 'ג':
                    return 'd';
                case 'כ':
                    return 'f';
                case 'ע':
                    return 'g';
                case 'י':
                    return 'h';
                case 'ח':
                    return 'j';
                case 'ל':
                    return 'k';
                case 'ך':
                    return 'l';
                case 'ף':
                    return 'w';
                case 'ז':
                    return 'z';
                case 'ס':
                    return 'x';
                case 'ב':
                    return 'c';
                case 'ה':
                    return 'v';
                case 'נ':
                    return 'b';
                case 'מ':
                    return 'n';
                case 'צ':
                    return 'm';
                case 'ת':
                    return 'q';
                case 'ץ':
                    // Only the final form of this letter maps to an uppercase output, so it is
                    // told apart from the letter that yields 'q'.
                    return 'Q';
            }
        }
    }
}
