/*
 * With no access modifier, this class is internal; it pairs a web data payload with an integer
 * kind and a creation time.
 */
using Api.Framework.Tools;
using System;

namespace DraroRio.Entitys
{
    class fl_webdata_info: base_model
    {
        public int type { get; set; }
        public string webdata { get; set; }
        public DateTime createddate { get; set; }
    }
}
