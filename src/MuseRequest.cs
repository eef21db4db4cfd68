/*
 * Collects the fields of one server call and sends them as a form POST to SolraLio.BasePath plus
 * the action. The constructor adds the API key and the signed-in user's credentials. Send returns
 * a WWW that the caller yields and passes to MuseResponse.Handle, while SendAndWait blocks and
 * returns the raw text.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Net;
using System.IO;
using System.Collections.Generic;

namespace MelbeTix
{
	public partial class MuseRequest
	{

		private string url;
		/// <summary>
		/// Sorted by key, so form fields go out in key order. Add throws ArgumentException on a
		/// repeated key, so each field, including the _api_key and _user_ ones, can be added only
		/// once.
		/// </summary>
		private SortedList parameters = new SortedList();
		
		
		/// <summary>
		/// Copies ApiKey and the current user's Id and Secret at construction, so build requests
		/// after SolraLio.Initialize and login have set them.
		/// </summary>
		public MuseRequest (string action)
		{
			parameters.Add("_api_key", SolraLio.ApiKey);
			if (SolraLio.User != null) {
				parameters.Add("_user_id", SolraLio.User.Id);
				parameters.Add("_user_secret", SolraLio.User.Secret);
			}
			
			url = action;
		}
		
		public void AddField(string key, string value) {
			parameters.Add(key, value);
		}

		public void AddField(string key, int value) {
			AddField(key, value.ToString());
		}

		public void AddField(string key, float value) {
			// float.ToString follows the current culture; SolraLio.Initialize sets en-US, so 1.5f
			// becomes "1.5".
			AddField(key, value.ToString());
		}

		public void AddField(string key, long value) {
			AddField(key, value.ToString());
		}

		/// <summary>
		/// Joins values with commas, so "a" then "b" gives "a,b"; unlike AddField, it does not
		/// throw for an existing key.
		/// </summary>
		public void Accumulate(string key, string value) {
			
			string val = string.Empty;
			if (parameters.ContainsKey(key)) {
				val = parameters[key] + ",";
			}
			parameters[key] = val + value;
			
		}

		/// <summary>
		/// Blocks until the server answers, and network or HTTP errors from GetResponse reach the
		/// caller.
		/// </summary>
		public string SendAndWait() {
			HttpWebRequest request = (HttpWebRequest) HttpWebRequest.Create(SolraLio.BasePath + url);
			request.Method = "POST";
			
			WWWForm form = getForm();
			Byte[] formData = form.data;
			
			request.ContentType = "application/x-www-form-urlencoded";
			request.ContentLength = formData.Length;
			
			Stream newStream = request.GetRequestStream();
			newStream.Write(formData, 0, formData.Length);
			newStream.Close();
			
			/* get the response */
			HttpWebResponse response = (HttpWebResponse) request.GetResponse();
			
			StreamReader reader = new StreamReader(response.GetResponseStream());
			string result = reader.ReadToEnd();
			response.Close();
			
			return result;
		}
		
		private WWWForm getForm() {
			WWWForm form = new WWWForm();
			// Convert.ToString turns a null value into an empty string and numbers into text.
			foreach (DictionaryEntry parameter in parameters)
				form.AddField((string) parameter.Key, System.Convert.ToString(parameter.Value));
			return form;
		}

		public WWW Send() {
			return new WWW(SolraLio.BasePath + url, getForm());
		}
	}
}
