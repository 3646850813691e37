using UnityEngine;
using System;
using System.Runtime.Serialization;


/// <summary>
/// Multimapでスローされる<see cref="Exception"/>です。
/// </summary>
[Serializable]
public class MultimapException : Exception
{
	/// <summary>
	/// <see cref="MultimapException"/>の簡易実装です。
	/// </summary>
	public MultimapException()
	{
	}

	/// <summary>
	/// IME上でスローされた<see cref="Exception"/>で<see cref="MultimapException"/>のインスタンスを作成します。
	/// </summary>
	/// <param name="ExceptionParam">IME上で発生した例外です。</param>
	/// <param name="ExMessage">追加情報です。</param>
	public MultimapException(Exception ExceptionParam, string ExMessage)
		: base(ExMessage, ExceptionParam)
	{
	}

	/// <summary>
	/// エラーメッセージから<see cref="MultimapException"/>のインスタンスを作成します。
	/// </summary>
	/// <param name="Message">エラーの説明を含むメッセージです。</param>
	public MultimapException(string Message)
		: base(Message)
	{
	}

	/// <summary>
	/// シリアライズされた情報から<see cref="MultimapException"/>のインスタンスを作成します。
	/// </summary>
	/// <param name="info">例外をスローしているオブジェクトを説明する<see cref="SerializationInfo"/>です。</param>
	/// <param name="context">このインスタンスのソースと送信先を説明する<see cref="StreamingContext"/>です。</param>
	public MultimapException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
