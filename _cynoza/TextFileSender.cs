/*
 * Sends a text file to a device and paces the transfer by its echo: each piece is written only
 * after the previous one comes back through CharacterReceivedEvent. Send reads and joins the
 * lines, chooses character mode (chunk size 1) or chunk mode, writes the first piece and
 * subscribes. OnCharacterReceivedEvent then drives the rest until Finished unsubscribes and raises
 * FinishedSendingTextFileEvent. A 200 ms timer raises TimeoutSendingTextFileEvent after more than
 * 5 seconds without an echo, and a disconnect only unsubscribes and stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;

using _123Connection;

namespace _cynoza
{
	public class TextFileSender
	{
		public delegate void SendTextFile(FileInfo pFile);
		public event SendTextFile SendTextFileEvent;

		public delegate void FinishedSendingTextFile(FileInfo pFile);
		public event FinishedSendingTextFile FinishedSendingTextFileEvent;

		public delegate void TimeoutSendingTextFile(FileInfo pFile);
		public event TimeoutSendingTextFile TimeoutSendingTextFileEvent;

		public delegate void ErrorSendingTextFile(string pError);
		public event ErrorSendingTextFile ErrorSendingTextFileEvent;

		private Device _device;
		private static FileInfo mFile;
		private bool mSending;
		private string mText;
		private int mTextIndex;
		private char[] mTextChars;
		private List<string> mLines = new List<string>();
		private System.Threading.Timer mTimeoutTimer;
		private static DateTime mLastEchoReceived;
		
		// chunk sending vars
		private int mChunkIndex;
		private string mCurrentChunk;
		private bool mSendByCharacter;
		private bool mSendByChunk;
		private List<string> mChunks = new List<string>();
		
		
		public void Send(FileInfo pFileInfo, string pName, Device pDevice)
		{
			Send(pFileInfo, pName, pDevice, 1, false, true);
		}
		
		public void Send(FileInfo pFile, string pName, Device pDevice, int pChunkSize, bool pSkipComments, 
			bool pFilterEofChar)
		{
			_device = pDevice;
			
			mFile = pFile;
			mTextIndex = 0;
			
			mChunks.Clear();
			
			_device.Connection.Purge();
			
			mSending = false;
			
			CreateLines(pFile);
			
			// An empty file sends nothing, raises no event and leaves mSending false.
			if (mLines.Count > 0) {
				// Attached only when there is something to send, since only a finished, timed
				// out or disconnected send detaches them.
				_device.Connection.DeviceDisconnectedEvent += 
					new _123Connection.DeviceConnection.DeviceDisconnected(this.OnDeviceDisconnectedEvent);
				_device.Connection.CharacterReceivedEvent += 
					new _123Connection.DeviceConnection.CharacterReceived(this.OnCharacterReceivedEvent);
				
				// The first check comes after 200 ms and then every 200 ms; resetting
				// mLastEchoReceived here starts the 5-second window at the first write.
				mTimeoutTimer = new System.Threading.Timer(TimeoutTextFile, null, 200, 200);
				mLastEchoReceived = System.DateTime.Now;
				
				mSending = true;
				
				// Every line, empty or not, ends in "\r", so the lines "G1", "", "G2" become
				// "G1\r\rG2\r".
				mText = "";
				foreach (string line in mLines) {
					if (line.Length == 0) {
						mText = mText + "\r";
					} else {
						mText = mText + line + "\r";
					}
				}
				
				if (pChunkSize == 1) {		
					
					if (pSkipComments)
					{
						// Comments are removed before the extra "\r" is appended below, so that
						// final carriage return is sent even if a '(' is left unclosed.
						mText = FilterComments(mText);
					}
					mTextIndex = 0;
					mText = mText + "\r";
					mTextChars = mText.ToCharArray();
					
					mSendByCharacter = true;
					mSendByChunk = false;
					
					// Only the first character is written here; each later one is written by
					// OnCharacterReceivedEvent once the previous one has echoed back.
					_device.Connection.Write(mText.Substring(mTextIndex, 1));
				} else {						
					CreateChunks(mText, mChunks);
					
					if (pSkipComments)
					{
						List<string> temp = new List<string>();
						foreach (string chunk in mChunks)
						{
							// A chunk starting with '(' is a whole comment as built by
							// CreateChunks, so dropping it removes the comment but keeps the
							// spaces and carriage returns around it.
							if (chunk[0] != '(')
								temp.Add(chunk);
						}
						mChunks = temp;
					}
					
					mTextIndex = 0;
					mChunkIndex = 0;
					
					mSendByCharacter = false;
					mSendByChunk = true;
					
					mCurrentChunk = mChunks[0];
					
					_device.Connection.Write(mCurrentChunk);
				}
			}
		}
		
		/// <summary>
		/// Splits text into words, one-character separator chunks and whole comments, so "G1 X5
		/// (c)\r" yields "G1", " ", "X5", " ", "(c)", "\r".
		/// </summary>
		static void CreateChunks(string pText, ICollection<string> pChunks)
		{
			bool commentstart = false;
			StringBuilder chunk = new StringBuilder();
			char prev=pText[0];
			foreach (char curr in pText)
			{
				chunk.Append(curr);
				
				if (curr == '(')
					commentstart = true;
				
				if (commentstart && curr == ')')
				{
					pChunks.Add(chunk.ToString());
					chunk = new StringBuilder();
					commentstart = false;
				}
				else if (!commentstart)
				{
					if ((curr == ' '  &&  prev!=' ') || curr== '\r') // send by line
					{
						chunk.Remove(chunk.Length-1,1);
	
						if(chunk.Length>0) pChunks.Add(chunk.ToString()); // don't send empty lines
						
						prev = curr;
						pChunks.Add(curr.ToString()); // send back the space or CR
						chunk = new StringBuilder();	
					}
					// duplicate spaces are done as chunk spaces
					else {
						// A space after a space stays in the chunk, so "A  B" yields "A", " ", "
						// B", with the extra space leading the next chunk.
						prev = curr;
					}
				}
			}
		}
		
		/// <summary>
		/// Removes every character from '(' through the next ')' inclusive, with no nesting: in
		/// "(a(b)c)" the first ')' ends the comment and "c)" is kept. An unclosed '(' removes the
		/// rest of the text.
		/// </summary>
		static string FilterComments(IEnumerable<char> pText)
		{
			string result = "";
			bool insideComment = false;
			bool commentstart = false;
			foreach (char c in pText)
			{
				if (!insideComment && (c.ToString()== "(") )
				{
					insideComment = true;
					commentstart = true;
				}
				else if (insideComment && (c.ToString() == ")") )
				{
					insideComment = false;
					commentstart = false;
				}
				else if (!commentstart)
				{
					result = result + c;
				}
			}
			return result;
		}
		
		public string Text
		{
			get { return mText; }
		}
		
		/// <summary>
		/// Advances only in character mode; in chunk mode it stays 0.
		/// </summary>
		public int CharIndex
		{
			get { return mTextIndex; }
		}
		
		public void OnDeviceDisconnectedEvent(Device pDevice)
		{
			if (mSending) {
				_device.Connection.DeviceDisconnectedEvent -= new _123Connection.DeviceConnection.DeviceDisconnected(this.OnDeviceDisconnectedEvent);
				_device.Connection.CharacterReceivedEvent -= new _123Connection.DeviceConnection.CharacterReceived(this.OnCharacterReceivedEvent);
				
				mTimeoutTimer.Dispose();
			}
		}
		
		public void OnCharacterReceivedEvent(string pChar)
		{
			if (mSending)
			{
				char[] chars = pChar.ToCharArray();
				
				if (mSendByCharacter)
				{
					foreach (char c in chars) {
						// Received characters that do not match the next expected one are ignored;
						// only a match advances the index and refreshes the echo time.
						if (mTextChars[mTextIndex] == c) {
							mTextIndex++;
							mLastEchoReceived = System.DateTime.Now;
	
							if (mTextIndex == mTextChars.Length) {
								Finished();
								return;
							} else {
								_device.Connection.Write(mText.Substring(mTextIndex, 1));
							}
						}
					}
				}
				else if (mSendByChunk)
				{
					foreach (char c in chars) {
						// Only the last character of the current chunk is awaited; the return
						// drops any received characters after the match.
						if (mCurrentChunk[mCurrentChunk.Length-1] == c) {
							mLastEchoReceived = System.DateTime.Now;
							SendNextChunk();
							return;
						}
					}
				}
			}
		}
		
		private void SendNextChunk()
		{
			mChunkIndex++;
			if (mChunkIndex < mChunks.Count)
			{
				mCurrentChunk = mChunks[mChunkIndex];
				_device.Connection.Write(mCurrentChunk);
				
				// Separator chunks, and chunks led by a duplicate space, are followed by the
				// sleep, which blocks the thread that raised the echo event.
				if (mCurrentChunk.StartsWith(" ") || (mCurrentChunk.StartsWith("\r") 
				                                   ))
				{
					// Introduce 35ms delay to ensure delay after move <Speed>
					// Not safe to assume 35ms since on a slow PC the text sending is slower and may not need
					// to be delayed "manually", needed Thread.Sleep on orange PI too - some devices are way slower
					Thread.Sleep(35);
				}
			}
			else
			{
				Finished();
			}
		}
		
		private void Finished()
		{
			mSending = false;
			mTimeoutTimer.Dispose();
			
			_device.Connection.DeviceDisconnectedEvent -= new _123Connection.DeviceConnection.DeviceDisconnected(this.OnDeviceDisconnectedEvent);
			_device.Connection.CharacterReceivedEvent -= new _123Connection.DeviceConnection.CharacterReceived(this.OnCharacterReceivedEvent);
			
			InvokeFinishedEvent(mFile);
		}
		
		private void CreateLines(FileInfo pFile)
		{			
			mLines.Clear();
						
			// ReadLine splits on "\n", "\r" or "\r\n", so every file line ending becomes the
			// single "\r" added in Send.
			StreamReader reader = new StreamReader(pFile.FullName);
			string line;
			
			while ((line = reader.ReadLine()) != null) {
				mLines.Add(line);
			}
			
			reader.Close();		
		}
		
		private void TimeoutTextFile(object pSender)
		{
			TimeSpan span = DateTime.Now.Subtract(mLastEchoReceived);
			
			if (span.TotalSeconds > 5) {
				
				InvokeTimeoutEvent(mFile);
				
				_device.Connection.DeviceDisconnectedEvent -= new _123Connection.DeviceConnection.DeviceDisconnected(this.OnDeviceDisconnectedEvent);
				_device.Connection.CharacterReceivedEvent -= new _123Connection.DeviceConnection.CharacterReceived(this.OnCharacterReceivedEvent);
				
				mTimeoutTimer.Dispose();
			}
		}
		
		public void InvokeSendEvent(FileInfo pFile)
		{
		    SendTextFile handler = SendTextFileEvent;
		    if (handler != null )
		    {
                handler(pFile);
		    }
		}
		private void InvokeFinishedEvent(FileInfo pFile)
		{
            FinishedSendingTextFile handler = FinishedSendingTextFileEvent;
		    if (handler!=null)
		    {
		        handler(pFile);
		    }
		}
		private void InvokeTimeoutEvent(FileInfo pFile)
		{
            TimeoutSendingTextFile handler = TimeoutSendingTextFileEvent;
            if (handler != null)
            {
                handler(pFile);
            }
		}
		private void InvokeErrorEvent(string pError)
		{
		    ErrorSendingTextFile handler = ErrorSendingTextFileEvent;
            if (handler != null)
            {
                handler(pError);
            }
		}    
	}
}
