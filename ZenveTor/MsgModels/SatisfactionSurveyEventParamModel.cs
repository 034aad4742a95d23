/*
 * JSON event parameters for a satisfaction survey: a function name and its satisfaction rating,
 * both strings, written under the keys function and degree_of_satisfaction.
 */
using Newtonsoft.Json;

namespace ZenveTor.MsgModels
{
    public class SatisfactionSurveyEventParamModel : IEventParamModel
    {
        /// <summary>
        /// 功能名称
        /// </summary>
        [JsonProperty("function")]
        public string Function { get; internal set; }
        /// <summary>
        /// 满意度
        /// </summary>
        [JsonProperty("degree_of_satisfaction")]
        public string DegreeOfSatisfaction { get; internal set; }
    }
}
