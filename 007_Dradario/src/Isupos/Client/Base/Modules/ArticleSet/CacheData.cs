/*
 * Holds article sets by string key, together with the times of the last update and the last
 * clean-up.
 */
using System;
using System.Collections.Generic;
using log4net;
using System.ServiceModel;

namespace Dradario.Isupos.Client.Base.Modules.ArticleSet
{
    internal class CacheData
    {
        public DateTime LastUpdatedTime { get; set; }
        public DateTime LastCleanUp { get; set; }
        public Dictionary<string, ArticleSet> Data { get; set; }
    }
}
