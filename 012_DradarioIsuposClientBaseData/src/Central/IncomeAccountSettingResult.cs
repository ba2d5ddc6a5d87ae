/*
 * Wraps one income account setting with its id, a success flag, messages and an optional error
 * code.
 */
using System.Collections.Generic;

namespace Dradario.Isupos.Client.Base.Data.Central
{
    public class IncomeAccountSettingResult
    {
        public int Id { get; set; }
        public IncomeAccountSetting IncomeAccountSetting { get; set; }
        public bool Success { get; set; }
        public List<string> ExtraInformation { get; set; }
        public int? ErrorCode { get; set; }
    }
}
