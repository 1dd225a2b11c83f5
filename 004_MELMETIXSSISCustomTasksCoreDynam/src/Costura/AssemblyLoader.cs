/*
 * Loads dependency assemblies at run time from compressed resources embedded in the executing
 * assembly. Attach subscribes ResolveAssembly to AppDomain.AssemblyResolve once. For each request
 * the handler checks a cache of names already found missing, then reuses an already loaded
 * assembly with the same simple name and culture, and otherwise looks the lower-cased name up in
 * assemblyNames and symbolNames. Any ".compressed" resource is inflated with Deflate before
 * Assembly.Load. Names with no embedded resource are cached under a lock, so repeat requests for
 * them return null at once.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading;

namespace Costura
{
    static class AssemblyLoader
    {
        /// <summary>
        /// 0 until Attach first runs, then 1. Interlocked.Exchange reads and sets it in one step,
        /// so concurrent Attach calls subscribe the handler only once.
        /// </summary>
        static int isAttached;
        static object nullCacheLock = new object();
        /// <summary>
        /// Keyed by the full requested display name (e.Name), exactly as the runtime passed it.
        /// Only the keys are read, and every value is true. Access goes through nullCacheLock
        /// because AssemblyResolve can fire on several threads.
        /// </summary>
        static Dictionary<string, bool> nullCache = new Dictionary<string, bool>();

        /// <summary>
        /// Returns "" for a null culture, so a missing culture compares equal to the invariant
        /// culture, whose Name is also "".
        /// </summary>
        static string CultureToString(CultureInfo culture)
        {
            if (culture == null)
            {
                return "";
            }
            return culture.Name;
        }

        /// <summary>
        /// Matches only on simple name and culture, ignoring case. Version and public key token are
        /// not compared, so the first loaded assembly with that name is returned whatever its
        /// version.
        /// </summary>
        static Assembly ReadExistingAssembly(AssemblyName name)
        {
            var currentDomain = AppDomain.CurrentDomain;
            var loadedAssemblies = currentDomain.GetAssemblies();

            foreach (var assembly in loadedAssemblies)
            {
                var an = assembly.GetName();
                if (string.Equals(an.Name, name.Name, StringComparison.InvariantCultureIgnoreCase)
                    && string.Equals(CultureToString(an.CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))
                {
                    return assembly;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies in 81920-byte chunks until Read returns 0, which marks the end of the source.
        /// </summary>
        static void CopyTo(Stream source, Stream destination)
        {
            var buffer = new byte[81920];
            int read;
            while ((read = source.Read(buffer, 0, buffer.Length)) != 0)
            {
                destination.Write(buffer, 0, read);
            }
        }

        /// <summary>
        /// A ".compressed" resource is fully inflated into a MemoryStream and rewound to position
        /// 0. This is needed because both wrapping streams are disposed when the using block exits.
        /// Other names are returned straight from GetManifestResourceStream. The caller owns and
        /// disposes the returned stream.
        /// </summary>
        static Stream LoadStream(string fullName)
        {
            var a = Assembly.GetExecutingAssembly();
            if (fullName.EndsWith(".compressed"))
            {
                using (var compressedStream = a.GetManifestResourceStream(fullName))
                using (var deflateStream = new DeflateStream(compressedStream, CompressionMode.Decompress))
                {
                    var memStream = new MemoryStream();
                    CopyTo(deflateStream, memStream);
                    memStream.Position = 0;
                    return memStream;
                }
            }

            return a.GetManifestResourceStream(fullName);
        }

        /// <summary>
        /// Returns null when the key is absent, and ReadFromEmbeddedResources treats that as "not
        /// embedded".
        /// </summary>
        static Stream LoadStream(Dictionary<string, string> resourceNames, string name)
        {
            if (resourceNames.TryGetValue(name, out var resourceName))
            {
                return LoadStream(resourceName);
            }
            return null;
        }

        /// <summary>
        /// Sizes the buffer from stream.Length, so the stream must support Length, as the
        /// MemoryStream built in LoadStream does.
        /// </summary>
        static byte[] ReadStream(Stream stream)
        {
            var buffer = new byte[stream.Length];
            stream.Read(buffer, 0, buffer.Length);
            return buffer;
        }

        static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName)
        {
            // The lookup key is built from the requested name. For example, "Newtonsoft.Json" with
            // a neutral culture gives "newtonsoft.json", while a "de-DE" culture gives
            // "de-DE.newtonsoft.json". The culture part is not lower-cased, and no key in
            // assemblyNames has a culture prefix, so culture-specific requests end in null.
            var assemblyName = requestedAssemblyName.Name.ToLowerInvariant();
            if (requestedAssemblyName.CultureInfo != null && !string.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name))
            {
                assemblyName = requestedAssemblyName.CultureInfo.Name + "." + assemblyName;
            }
            byte[] assemblyData;
            using (var stream = LoadStream(assemblyNames, assemblyName))
            {
                if (stream == null)
                {
                    return null;
                }

                assemblyData = ReadStream(stream);
            }
            // Symbols are optional. When symbolNames holds the same key, the pdb bytes are loaded
            // together with the assembly; otherwise the assembly is loaded alone below.
            using (var stream = LoadStream(symbolNames, assemblyName))
            {
                if (stream != null)
                {
                    var symbolsData = ReadStream(stream);
                    return Assembly.Load(assemblyData, symbolsData);
                }
            }

            return Assembly.Load(assemblyData);
        }

        /// <summary>
        /// Lookup runs in this order: the missing-name cache, already loaded assemblies, embedded
        /// resources, and then, for retargetable names only, a plain Assembly.Load. Returning null
        /// lets the runtime report the load failure.
        /// </summary>
        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e)
        {
            lock (nullCacheLock)
            {
                if (nullCache.ContainsKey(e.Name))
                {
                    return null;
                }
            }

            // Parses the display name, for example "Name, Version=..., Culture=neutral,
            // PublicKeyToken=...", into Name, CultureInfo and Flags.
            var requestedAssemblyName = new AssemblyName(e.Name);
            var existing = ReadExistingAssembly(requestedAssemblyName);
            if (existing != null)
            {
                return existing;
            }

            var assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, requestedAssemblyName);
            if (assembly == null)
            {
                // The name is cached as missing before the retargetable fallback runs, so the
                // fallback is tried only on the first request for that name.
                lock (nullCacheLock)
                {
                    nullCache[e.Name] = true;
                }
                // Only for names flagged Retargetable, the runtime is asked to load the assembly
                // by name. Any exception from that Load leaves the handler.
                if ((requestedAssemblyName.Flags & AssemblyNameFlags.Retargetable) != 0)
                {
                    assembly = Assembly.Load(requestedAssemblyName);
                }
            }
            return assembly;
        }

        /// <summary>
        /// Maps a lower-cased simple name to its manifest resource name. Every entry ends in
        /// ".compressed", so LoadStream inflates each one.
        /// </summary>
        static Dictionary<string, string> assemblyNames = new Dictionary<string, string>
        {
            {
                "antlr4.runtime",
                "costura.antlr4.runtime.dll.compressed"
            },
            {
                "costura",
                "costura.costura.dll.compressed"
            },
            {
                "icsharpcode.sharpziplib",
                "costura.icsharpcode.sharpziplib.dll.compressed"
            },
            {
                "log4net",
                "costura.log4net.dll.compressed"
            },
            {
                "microsoft.identitymodel.clients.activedirectory",
                "costura.microsoft.identitymodel.clients.activedirectory.dll.compressed"
            },
            {
                "microsoft.identitymodel.clients.activedirectory.platform",
                "costura.microsoft.identitymodel.clients.activedirectory.platform.dll.compressed"
            },
            {
                "newtonsoft.json",
                "costura.newtonsoft.json.dll.compressed"
            },
            {
                "melmetix.adonet.core",
                "costura.melmetix.adonet.core.dll.compressed"
            },
            {
                "melmetix.adonet.core.parsers",
                "costura.melmetix.adonet.core.parsers.dll.compressed"
            },
            {
                "melmetix.adonet.shared",
                "costura.melmetix.adonet.shared.dll.compressed"
            },
            {
                "melmetix.ax7",
                "costura.melmetix.ax7.dll.compressed"
            }
        };

        /// <summary>
        /// Only these four assemblies have embedded symbols, and they use the same keys as
        /// assemblyNames.
        /// </summary>
        static Dictionary<string, string> symbolNames = new Dictionary<string, string>
        {
            {
                "melmetix.adonet.core.parsers",
                "costura.melmetix.adonet.core.parsers.pdb.compressed"
            },
            {
                "melmetix.adonet.core",
                "costura.melmetix.adonet.core.pdb.compressed"
            },
            {
                "melmetix.adonet.shared",
                "costura.melmetix.adonet.shared.pdb.compressed"
            },
            {
                "melmetix.ax7",
                "costura.melmetix.ax7.pdb.compressed"
            }
        };

        /// <summary>
        /// Safe to call repeatedly. It has to run before the first use of a type from an embedded
        /// dependency, or that load fails before the handler exists.
        /// </summary>
        public static void Attach()
        {
            if (Interlocked.Exchange(ref isAttached, 1) == 1)
            {
                return;
            }

            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }
    }
}
