/*
 * Password text box that moves its text into and out of SecureString through raw window messages,
 * so the text is held only in unmanaged buffers that are zeroed and freed afterwards. Messages go
 * straight to base.WndProc, and reading Handle creates the window if it does not exist yet. The
 * constructor turns on the system password character, and the inherited Text still works but is
 * hidden and marked obsolete.
 */
using System;
using System.Text;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;
using System.Security;
using Melmeto.Common.Win32;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Melmeto.Common.UI
{
	/// <summary>
	/// Provides SecureString aware password (simple) TextBox control.
	/// </summary>
	public class SecureTextBoxX : TextBoxX
	{
		private IContainer components;

		/// <summary>
		/// Initializes a new instance of the <see cref="SecureTextBoxX"/> class.
		/// </summary>
		public SecureTextBoxX()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Gets sets secure characters set got/set from/to edit control (<see cref="SecureString"/>)
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[Browsable(false)]
		public SecureString SecureText
		{
			get
			{
				Encoding dcUnicode = Encoding.Unicode;
				SecureString result = null;
				HandleRef thisRef = new HandleRef(this, Handle);
				// Gives the length in characters, without the terminating null. A length of zero
				// skips all buffers and yields an empty SecureString.
				Message lenMsg = Message.Create(thisRef.Handle, NativeMethods.WM_GETTEXTLENGTH, IntPtr.Zero, IntPtr.Zero);
				base.WndProc(ref lenMsg);
				int length = lenMsg.Result.ToInt32();
				if (0 < length)
				{
					// Room for the text plus a null: for length 5, Unicode gives (6 + 1) * 2 = 14
					// bytes.
					int maxBytes = dcUnicode.GetMaxByteCount(length + 1);
					IntPtr stringPtr = Marshal.AllocCoTaskMem(maxBytes);
					try
					{
						Message textMsg = Message.Create(thisRef.Handle, NativeMethods.WM_GETTEXT, (IntPtr)maxBytes, stringPtr);
						base.WndProc(ref textMsg);
						if (textMsg.Result != IntPtr.Zero)
						{
							unsafe
							{
								byte* pStr = (byte*)stringPtr;
								// Decodes exactly length characters (10 bytes for length 5) into a
								// second buffer, because SecureString is built from a char
								// pointer.
								int byteCount = length * 2;
								IntPtr charsPtr = Marshal.AllocCoTaskMem(length * 2);
								try
								{
									dcUnicode.GetChars(pStr, byteCount, (char*)charsPtr, length);
									result = new SecureString((char*)charsPtr, length);
								}
								finally
								{
									// Both unmanaged buffers are wiped before release, whether
									// decoding succeeds or throws.
									NativeMethods.ZeroMemory(charsPtr, (IntPtr)(length * 2));
									Marshal.FreeCoTaskMem(charsPtr);
								}
							}
						}
					}
					finally
					{
						NativeMethods.ZeroMemory(stringPtr, (IntPtr)maxBytes);
						Marshal.FreeCoTaskMem(stringPtr);
					}
				}
				result = result ?? new SecureString();
				// The result is returned even when empty, and is always read-only.
				result.MakeReadOnly();
				return result;
			}
			set
			{
				// Null and empty values both clear the control through base.Text, since there is
				// no secret to protect.
				if (null == value || 0 == value.Length)
				{
					base.Text = string.Empty;
					return;
				}
			
				HandleRef thisRef = new HandleRef(this, Handle);
				// Copies the secret into an unmanaged null-terminated string for WM_SETTEXT;
				// ZeroFreeCoTaskMemUnicode wipes and frees it even if the message throws.
				IntPtr unmanagedStringPtr = Marshal.SecureStringToCoTaskMemUnicode(value);
				try
				{
					Message textMsg = Message.Create(thisRef.Handle, NativeMethods.WM_SETTEXT, IntPtr.Zero, unmanagedStringPtr);
					base.WndProc(ref textMsg);
				}
				finally
				{
					Marshal.ZeroFreeCoTaskMemUnicode(unmanagedStringPtr);
				}
			}
		}

		/// <summary>
		/// Hide this member in favor of SecureText
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[Bindable(false)]
		[Obsolete("Do not use Text; use SecureText instead")]
		public new string Text
		{
			get { return base.Text; }
			set { base.Text = value; }
		}

		/// <summary>
		/// Defaults to true
		/// </summary>
		[DefaultValue(true)]
		public new bool UseSystemPasswordChar
		{
			get
			{
				// Casts to TextBox to reach the inherited property that this new declaration
				// hides.
				return ((TextBox)this).UseSystemPasswordChar;
			}
			set
			{
				((TextBox)this).UseSystemPasswordChar = value;
			}
		}

		/// <summary>
		/// Releases the resources used by the control.
		/// </summary>
		/// <param name="disposing">true to release managed resources</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			//
			// SecureTextBoxX
			//
			this.PasswordChar = '●';
			this.UseSystemPasswordChar = true;
			this.ResumeLayout(false);
		}
	}
}
