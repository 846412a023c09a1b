/*
 * Plain data types that Newtonsoft.Json fills from a story description. A StoryStructure holds the
 * story's ID, name, author, end-page image and its StoryPageStructure pages, and each page carries
 * its index, image, audio, text and focus config paths.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace StoryGame {

	public class StoryStructure {
        
		public int GameID {  get; set; }

        /// <summary>
        /// Required.Default lets this member be missing from the JSON or null.
        /// </summary>
        [JsonProperty(Required = Required.Default)]
		public string StoryName { get; set; }

        [JsonProperty(Required = Required.Default)]
		public string Author { get; set; }

		/// <summary>
		/// With no JsonProperty attribute, this list binds to a JSON member named after the
		/// property, one entry per page.
		/// </summary>
		public List<StoryPageStructure> mListPage { get; set; }

        [JsonProperty(Required = Required.Default)]
        public string EndpageImage { get; set; }
    }

	public class StoryPageStructure{

		[JsonProperty(Required = Required.Default)]
		public int PageIndex { get; set; }

		[JsonProperty(Required = Required.Default)]
		public string BackPageImagePath { get; set; }

		[JsonProperty(Required = Required.Default)]
		public string FrontPageAudioPath { get; set; }

		[JsonProperty(Required = Required.Default)]
		public string FrontPageText { get; set; }

		[JsonProperty(Required = Required.Default)]
		public string FocusConfigPath { get; set; }
	}
}
