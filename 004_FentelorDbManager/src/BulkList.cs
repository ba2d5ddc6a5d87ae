/*
 * Collects items and hands them to Commit in batches. Each Add appends to Data and commits once
 * Data holds at least BulkSize items, then starts a fresh list. Flush() pushes out whatever
 * remains.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Fentelor.DbManager.Extensions;
using log4net;

namespace Fentelor.DbManager
{
    public class BulkList<T>
    {
        private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public int BulkSize { get; set; } = 1000;

        public ICollection<T> Data { get; set; }

        public Action<ICollection<T>> Commit { get; set; }


        public void Add(T entry)
        {
            if (Data == null)
            {
                Data = new List<T>();
            }

            Data.Add(entry);

            Flush(BulkSize);
        }

        public void Add(ICollection<T> range)
        {
            if (range != null)
            {
                foreach (var entry in range)
                {
                    Add(entry);
                }
            }
        }

        /// <summary>
        /// Data is reset to null after each commit, so a null Data means nothing is pending.
        /// Data?.Count is null then, and the comparison is false. Flush(0) therefore commits any
        /// pending list. Example: with BulkSize 1000, 2500 adds commit 1000 twice, and the last 500
        /// wait for Flush(). Commit must be set before the first commit happens.
        /// </summary>
        private void Flush(int bulkSize)
        {
            if (                
                Data?.Count >= bulkSize
                )
            {
                Commit(Data);
                Data = null;
            }
        }

        public void Flush()
        {
            Flush(0);
        }
    }
}
