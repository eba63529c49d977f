/*
 * Rewrites JSON so LitJson can map it onto .NET types: ConvertToDotNet re-emits each JsonReader
 * token into a StringBuilder, drops double-underscore properties with their whole value, and turns
 * snake_case names into camelCase. Each value and closing bracket gets a trailing comma, which a
 * final regex pass removes.
 */
using System;
using System.Text.RegularExpressions;

namespace LitJson
{
	internal static class Web
	{
		/// <summary>
		/// 匹配被屏蔽的数据
		/// </summary>
		static Regex hiddenAttributeMatch = new Regex(@"__\w+");
		/// <summary>
		/// 拆分出新的词汇
		/// </summary>
		static Regex newWordMatch = new Regex("(?<!^)_(\\w)");
		public static string ConvertToDotNet(string json)
		{
			JsonReader reader = new JsonReader(json);
			var writer = new System.Text.StringBuilder();
			// These counts track nesting inside a skipped value, and isHidden clears once both are
			// back at zero.
			int arrayCount = 0, objectCount = 0;
			bool isHidden = false;
			while (!reader.EndOfJson)
			{
				reader.Read();
				if (isHidden == false)   // 非隐藏的属性值
				{
					switch (reader.Token)
					{
						case JsonToken.ArrayEnd:
							writer.Append("],");
							break;
						case JsonToken.ArrayStart:
							writer.Append("[");
							break;
						case JsonToken.ObjectEnd:
							writer.Append("},");
							break;
						case JsonToken.ObjectStart:
							writer.Append("{");
							break;
						case JsonToken.PropertyName:
							// A name that holds two underscores and a word character, at any
							// depth, is not written and starts skipping.
							if (hiddenAttributeMatch.IsMatch(reader.Value.ToString()) == true)  // 最外层的隐藏的属性对
							{
								isHidden = true;
							}
							else     // 普通属性
							{
								writer.AppendFormat("{0}:", toJson(newWordMatch.Replace(reader.Value as string, (m) => m.Value.Substring(m.Length - 1).ToUpper())));
							}
							break;
						case JsonToken.String:
							writer.AppendFormat("{0},", toJson(reader.Value));
							break;
						default:
							writer.AppendFormat("{0},", reader.Value == null ? "null" : toJson(reader.Value));
							break;
					}
				}
				else    // 隐藏的属性值==========================================
				{
					switch (reader.Token)
					{
						case JsonToken.ArrayEnd:
							--arrayCount;
							break;
						case JsonToken.ArrayStart:
							++arrayCount;
							break;
						case JsonToken.ObjectEnd:
							--objectCount;
							break;
						case JsonToken.ObjectStart:
							++objectCount;
							break;
					}
					// A scalar value leaves both counts at zero and is dropped in one step, while
					// an object or array is skipped until its matching end token.
					if (arrayCount == 0 && objectCount == 0)  // 跳过当前隐藏的属性
					{
						isHidden = false;
					}
				}
			}
			// For example, {"user_name":"a","__id":5} is built as {"userName":"a",}, and this pass
			// returns {"userName":"a"}.
			return Regex.Replace(writer.ToString(), @",(?=[\]}]|\Z)", string.Empty);
		}

		/// <summary>
		/// One name or value as JSON: strings escaped, booleans and numbers in JSON's own form.
		/// </summary>
		static string toJson(object value)
		{
			JsonWriter json = new JsonWriter();
			json.Validate = false;
			JsonMapper.ToJson(value, json);
			return json.ToString();
		}
	}
}
