/*
 * Wraps the server's JSON envelope. Handle turns a finished WWW into a MuseResponse through Parse,
 * or null on a transport or JSON error, and the getters read the result text as an integer,
 * boolean, dictionary or array.
 */
using Jayrock.Json;
using System;
using Jayrock.Json.Conversion;
using System.Collections;
using UnityEngine;

namespace MelbeTix
{
	public class MuseResponse
	{
		private string result;
		private string errorMessage;
		private bool success;
		private string errorCode;
		
		public MuseResponse ()
		{
		}

		public string Result {
			get {
				return this.result;
			}
			set {
				result = value;
			}
		}

		public string ErrorMessage {
			get {
				return this.errorMessage;
			}
			set {
				errorMessage = value;
			}
		}

		public bool Success {
			get {
				return this.success;
			}
			set {
				success = value;
			}
		}

		public string ErrorCode {
			get {
				return this.errorCode;
			}
			set {
				errorCode = value;
			}
		}
		
		/// <summary>
		/// Int32.Parse and Boolean.Parse below throw when result is null or not of that form, so
		/// check Success first.
		/// </summary>
		public int GetResultAsInteger() {
			return Int32.Parse(result);
		}
		
		public bool GetResultAsBoolean() {
			return Boolean.Parse(result);
		}

		public IDictionary getResultAsDictionary() {
			return (IDictionary) JsonConvert.Import(result);
		}
		
		public JsonArray getResultAsArray() {
			return (JsonArray) JsonConvert.Import(result);
		}
		
		public static MuseResponse Parse(string result) {
			try {
				IDictionary json = (IDictionary) JsonConvert.Import(result);
				
				MuseResponse res = new MuseResponse();
				// errorCode and success are required. If either is missing, or the text is not a
				// JSON object, the exception is caught below and null is returned. result keeps
				// its ToString text, which the dictionary and array getters import again.
				res.errorCode = json["errorCode"].ToString();
				if (json["errorMessage"] != null)
					res.errorMessage = json["errorMessage"].ToString();
				res.success = Boolean.Parse(json["success"].ToString());
				if (json["result"] != null)
					res.result = json["result"].ToString();
				return res;
			} catch (Exception e) {
				Debug.LogError("Unable to convert to JSON object, " + e.Message);
				return null;
			}
		}
		
		public static MuseResponse Handle(WWW executedWWW) {
			// A transport error is logged with the URL and gives null, so the handlers must accept
			// null.
			if (executedWWW.error != null) {
				Debug.LogError("Error occurred at: " + executedWWW.url + ", error = " + executedWWW.error);
				return null;
			}
			
			return Parse(executedWWW.data);
		}
	}
}
