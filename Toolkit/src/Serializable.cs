/*
 * Saves and loads an object as XML in a file beside the program, named after the assembly of its
 * type plus the given extension.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace Toolkit
{
	/// <summary>
	/// プログラムの横に、アセンブリ名と拡張子の名前の XML ファイルとして保存されるオブジェクト。
	/// </summary>
	public abstract class Serializable
	{
		// ファイルに保存する
		public void Serialize(string extension)
		{
			using (FileStream stream = File.Create(GetPath(this.GetType(), extension)))
			{
				new XmlSerializer(this.GetType()).Serialize(stream, this);
			}
		}

		// ファイルから読み込む。読めない場合は例外を投げる
		public static T Deserialize<T>(string extension) where T : Serializable
		{
			using (FileStream stream = File.OpenRead(GetPath(typeof(T), extension)))
			{
				return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
			}
		}

		private static string GetPath(Type type, string extension)
		{
			// The extension is appended directly, so it must carry its own dot.
			return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, type.Assembly.GetName().Name + extension);
		}
	}
}
