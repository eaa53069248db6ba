/*
 * Assembles the tree of seed-data options offered for a company. The tree is read from a SeedData
 * folder under the application's base directory. Each folder's config.json lists files that become
 * leaf options and gives the folder a category and a database version. Subfolders are walked
 * recursively into nested options. GetCompanySeedData then appends a fixed set of hand-built
 * options after whatever the folders yielded, and every option starts with Value set to true.
 */
using CalvaTra.Server.Core.GraphQL.Queries.Companies.Models;
using CalvaTra.Server.Data.CompanyDb.Repositories;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Data;
using System.ComponentModel;
using Microsoft.EntityFrameworkCore;

namespace CalvaTra.Server.Core.Services
{
    public class SeedDataService
    {
        public List<SeedDataOption> GetCompanySeedData()
        {
            var folderSeedData = GetFolderSeedData();

            // Item2 is null when the root folder has no config.json, so the list then holds only
            // the fixed options below.
            var standardOptions = folderSeedData.Item2?.ToList() ?? new List<SeedDataOption>();

            // Add additional non json figured entities manually
            standardOptions.AddRange(new List<SeedDataOption>
            {
                new SeedDataOption
                {
                    Key = "CustomerTypes",
                    Name = "Customer Types",
                    Value = true
                },
                new SeedDataOption
                {
                    Key = "Items",
                    Name = "Items",
                    Value = true,
                    Items = new List<SeedDataOption>
                    {
                        new SeedDataOption
                        {
                            // Items holds sub-options under the parent option, in the same shape
                            // as the subfolder options that ParseFolder builds.
                            Key = "\"",
                            Name = "Default Record",
                            Value = true,
                        },
                        new SeedDataOption
                        {
                            Key = ".PA",
                            Name = "PA Sales Tax Record",
                            Value = true,
                        },
                        new SeedDataOption
                        {
                            Key = "FC",
                            Name = "Finance Charge",
                            Value = true,
                        }
                    }
                },
                new SeedDataOption
                {
                    Key = "Vendor",
                    Name = "Vendor",
                    Value = true,
                    Items = new List<SeedDataOption>
                    {
                        new SeedDataOption
                        {
                            Key = "$",
                            Name = "Deposit Entry",
                            Value = true,
                        }
                    }
                }, 
                new SeedDataOption
                {
                    Key = "Customer",
                    Name = "Customer",
                    Value = true,
                    Items = new List<SeedDataOption>
                    {
                        new SeedDataOption
                        {
                            Key = "\"",
                            Name = "Default Record",
                            Value = true,
                        }
                    }
                }

            });

            return standardOptions;
        }

        /// <summary>
        /// Returns the root folder's metadata and options, or (null, null) when SeedData has no
        /// config.json.
        /// </summary>
        public (SeedDataMetadata, List<SeedDataOption>) GetFolderSeedData()
        {
            var seedData = Path.Combine(AppContext.BaseDirectory, "SeedData");
            var folders = ParseFolder(seedData);

            return folders;
        }

        /// <summary>
        /// Recursive. A folder without config.json returns (null, null), which its parent treats as
        /// no option at all, so that folder's own subfolders are never visited. File options carry
        /// the file name as Key and the target Table from config.json.
        /// </summary>
        private (SeedDataMetadata, List<SeedDataOption>) ParseFolder(string folder)
        {
            var jsonPath = Path.Combine(folder, "config.json");

            if (!File.Exists(jsonPath))
                return (null, null);

            // The whole file is parsed into a SeedDataFolder. Its Files entries map one-to-one
            // onto options in the listed order, ahead of any subfolder options.
            var item = JsonConvert.DeserializeObject<SeedDataFolder>(File.ReadAllText(jsonPath));
            var options = item.Files.Select(f => new SeedDataOption()
            {
                Key = f.FileName,
                Name = f.Name,
                Value = true,
                Table = f.Table,
            }).ToList();

            // Each subfolder with a config.json becomes one option keyed by its FolderName, with its own options
            // nested as Items. GetDirectories returns rooted paths, so the Path.Combine call
            // yields f unchanged.
            options.AddRange(Directory.GetDirectories(folder).Select(f => new
            {
                key = f,
                options = ParseFolder(Path.Combine(folder,f))
            }).Where(f => f.options.Item1 != null).Select(f=> new SeedDataOption
            {
                Items = f.options.Item2,
                Key = f.options.Item1.FolderName,
                Name = f.options.Item1.Category,
                Value = true
            }).ToList());

            // FolderName is the last segment of the path. MaxMigration carries
            // the DatabaseVersion from config.json.
            return (new SeedDataMetadata
            {
                Category = item.Category,
                FolderName = Path.GetFileName(folder),
                MaxMigration = item.DatabaseVersion
            }, options);
        }
    }

    /// <summary>
    /// Describes one parsed seed folder. ParseFolder fills it, and the parent level uses FolderName
    /// as the option Key and Category as its Name.
    /// </summary>
    public class SeedDataMetadata
    {
        public string Category { get; set; }
        public string FolderName { get; set; }
        public string MaxMigration { get; set; }
    }
}
