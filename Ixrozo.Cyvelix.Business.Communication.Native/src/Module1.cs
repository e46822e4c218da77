/*
 * Exposes the IXVEFENClient operations to native callers through pointer-based entry points. Each
 * entry point reads null-terminated UTF-16 `char*` arguments into managed strings, creates a new
 * client for that single call, forwards the request, disposes the client when it implements
 * IDisposable, and returns the client's integer result. Strings and string tables handed back to
 * native code live in unmanaged memory. The caller owns them and must release them with the
 * matching free method here: OWErrorFreeMessage for messages and OWFreeStringArray for tables.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using Ixrozo.Cyvelix.Business.Communication;
using static Ixrozo.Cyvelix.Business.Communication.IXVEFENClient;

internal class Module1
{
	/// <summary>
	/// Raw C-runtime allocation; memory obtained here must be returned through delete (C-runtime
	/// free), not through Marshal.FreeHGlobal.
	/// </summary>
	[DllImport("msvcrt.dll", EntryPoint = "malloc", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[SuppressUnmanagedCodeSecurity]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern void* @new(uint size);

	[SuppressUnmanagedCodeSecurity]
	[DllImport("msvcrt.dll", EntryPoint = "free", SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
	[MethodImpl(MethodImplOptions.Unmanaged)]
	public unsafe static extern void delete(void* pointer);

	/// <summary>
	/// Returns an unmanaged UTF-16 copy of the client's message for the code, so the native side
	/// can keep it after the client is gone; the caller releases it with OWErrorFreeMessage.
	/// </summary>
	internal unsafe static char* OWErrorGetMessage(int ErrorCode)
	{
		IXVEFENClient owapiclient = new IXVEFENClient();
		string message = owapiclient.ErrorGetMessage(ErrorCode);
		// The client is disposed only when its type implements IDisposable; the same pattern ends
		// every call-forwarding method below.
		IDisposable disposable = owapiclient as IDisposable;
		if (disposable != null)
		{
			disposable.Dispose();
		}
		// StringToHGlobalUni copies the string, with a terminating null char, into the global
		// heap; a null message yields a null pointer.
		IntPtr messageCopy = Marshal.StringToHGlobalUni(message);
		return (char*)messageCopy.ToPointer();
	}

	internal unsafe static void OWErrorFreeMessage(char* ErrorMessage)
	{
		// Accepts a null pointer, so callers can free unconditionally, including a null result
		// from OWErrorGetMessage.
		if (ErrorMessage != null)
		{
			IntPtr messageCopy = new IntPtr((void*)ErrorMessage);
			Marshal.FreeHGlobal(messageCopy);
		}
	}

	/// <summary>
	/// Builds a C-style table: one separately allocated UTF-16 string per element, followed by a
	/// null slot that marks the end, since no length is returned.
	/// </summary>
	internal unsafe static char** GetUnmanagedArrayFromStringArray(string[] StringArray)
	{
		// One extra slot holds the terminating null, so an empty input still gets a one-slot
		// table.
		uint count = (uint)(StringArray.Length + 1);
		uint size;
		// The table is sized at four bytes per slot; for three strings count is 4 and size is 16.
		// Counts above 1073741823 would overflow the shift, so size is clamped to uint.MaxValue
		// instead.
		if (count <= 1073741823U)
		{
			size = count << 2;
		}
		else
		{
			size = uint.MaxValue;
		}
		char** ptr = (char**)Module1.@new(size);
		int i;
		for (i = 0; i < StringArray.Length; i++)
		{
			// Each element is copied into its own HGlobal block, which OWFreeStringArray later
			// frees one by one.
			IntPtr stringCopy = Marshal.StringToHGlobalUni(StringArray[i]);
			ptr[i] = (char*)stringCopy.ToPointer();
		}
		// After the loop i equals StringArray.Length, so this writes the terminator into the extra
		// slot.
		ptr[i] = null;
		return ptr;
	}

	/// <summary>
	/// Releases a table produced by GetUnmanagedArrayFromStringArray: first every string, then the
	/// table itself.
	/// </summary>
	internal unsafe static void OWFreeStringArray(char** Array)
	{
		if (Array != null)
		{
			// An empty table has null in its first slot, so the loop is skipped, but the table
			// block is still freed below.
			uint first = (uint)(*Array);
			if (first != 0U)
			{
				int index = 0;
				uint current = first;
				// Walks the slots in order, freeing each string, and stops at the first null slot,
				// which is the terminator written when the table was built.
				do
				{
					IntPtr stringCopy = new IntPtr(current);
					Marshal.FreeHGlobal(stringCopy);
					index++;
					current = (uint)Array[index];
				}
				while (current != 0U);
			}
			// The table came from @new (malloc), so it goes back through delete (free) rather than
			// FreeHGlobal.
			Module1.delete((void*)Array);
		}
	}

	/// <summary>
	/// The returned table follows the layout of GetUnmanagedArrayFromStringArray and must be
	/// released with OWFreeStringArray.
	/// </summary>
	internal unsafe static char** OWGetAppModulesList()
	{
		return Module1.GetUnmanagedArrayFromStringArray(new IXVEFENClient().GetAppModulesList());
	}

	internal unsafe static char** OWGetAppSettingsList()
	{
		return Module1.GetUnmanagedArrayFromStringArray(new IXVEFENClient().GetAppSettingsList());
	}

	/// <summary>
	/// MarshalAs U1 makes the native side pass the flag as a single byte.
	/// </summary>
	internal unsafe static int OWAppClose([MarshalAs(UnmanagedType.U1)] bool Silent)
	{
		IXVEFENClient owapiclient = new IXVEFENClient();
		int result = owapiclient.AppClose(Silent);
		IDisposable disposable = owapiclient as IDisposable;
		if (disposable != null)
		{
			disposable.Dispose();
		}
		return result;
	}

	internal unsafe static int OWAppDisplay([MarshalAs(UnmanagedType.U1)] bool ShowApp, char* FocusedModuleName)
	{
		IXVEFENClient owapiclient = new IXVEFENClient();
		// `new string(char*)` copies characters up to the first null char, so the pointer must
		// reference a null-terminated UTF-16 buffer.
		int result = owapiclient.AppDisplay(ShowApp, new string(FocusedModuleName));
		IDisposable disposable = owapiclient as IDisposable;
		if (disposable != null)
		{
			disposable.Dispose();
		}
		return result;
	}

	internal unsafe static int OWAppSettings(char* tagSettings, [MarshalAs(UnmanagedType.U1)] bool asynchroneMode)
	{
		IXVEFENClient owapiclient = new IXVEFENClient();
		int result = owapiclient.AppSettings(new string(tagSettings), asynchroneMode);
		IDisposable disposable = owapiclient as IDisposable;
		if (disposable != null)
		{
			disposable.Dispose();
		}
		return result;
	}

	/// <summary>
	/// PatientSex.Undefined maps to a null sex so the client receives "not given"; any other value is
	/// passed as its integer.
	/// </summary>
	internal unsafe static int OWPatientUpdate(char* IdPatientExternal, char* Name, char* FirstName, char* BirthDate, char* SecuNumber, PatientSex Sex, char* Civility, char* MaidenName, char* RecordNumber, char* Profession, char* Address1, char* Address2, char* Address3, char* ZipCode, char* City, char* Country, char* Tel1, char* Tel2, char* FaxNumber, char* Email)
	{
		IXVEFENClient owapiclient = new IXVEFENClient();
		int? sex = null;
		if (Sex != PatientSex.Undefined)
		{
			sex = new int?((int)Sex);
		}
		int result = owapiclient.PatientUpdate(new string(IdPatientExternal), new string(Name), new string(FirstName), new string(BirthDate), new string(SecuNumber), sex, new string(Civility), new string(MaidenName), new string(RecordNumber), new string(Profession), new string(Address1), new string(Address2), new string(Address3), new string(ZipCode), new string(City), new string(Country), new string(Tel1), new string(Tel2), new string(FaxNumber), new string(Email));
		IDisposable disposable = owapiclient as IDisposable;
		if (disposable != null)
		{
			disposable.Dispose();
		}
		return result;
	}

	internal unsafe static int OWPatientArchive(char* IdPatientExternal)
	{
		IXVEFENClient owapiclient = new IXVEFENClient();
		int result = owapiclient.PatientArchive(new string(IdPatientExternal));
		IDisposable disposable = owapiclient as IDisposable;
		if (disposable != null)
		{
			disposable.Dispose();
		}
		return result;
	}

	internal unsafe static int OWPatientUnarchive(char* IdPatientExternal)
	{
		IXVEFENClient owapiclient = new IXVEFENClient();
		int result = owapiclient.PatientUnarchive(new string(IdPatientExternal));
		IDisposable disposable = owapiclient as IDisposable;
		if (disposable != null)
		{
			disposable.Dispose();
		}
		return result;
	}

	internal unsafe static int OWPatientSelectById(char* IdPatientExternal)
	{
		IXVEFENClient owapiclient = new IXVEFENClient();
		// This overload of PatientSelect takes the external patient id; OWPatientSelectByName uses
		// the overload that takes a name and first name.
		int result = owapiclient.PatientSelect(new string(IdPatientExternal));
		IDisposable disposable = owapiclient as IDisposable;
		if (disposable != null)
		{
			disposable.Dispose();
		}
		return result;
	}

	internal unsafe static int OWPatientSelectByName(char* Name, char* FirstName)
	{
		IXVEFENClient owapiclient = new IXVEFENClient();
		int result = owapiclient.PatientSelect(new string(Name), new string(FirstName));
		IDisposable disposable = owapiclient as IDisposable;
		if (disposable != null)
		{
			disposable.Dispose();
		}
		return result;
	}

	internal unsafe static int OWToothOpenDentalArch(char* IdPatientExternal, [MarshalAs(UnmanagedType.U1)] bool AsynchroneMode)
	{
		IXVEFENClient owapiclient = new IXVEFENClient();
		int result = owapiclient.ToothOpenDentalArch(new string(IdPatientExternal), AsynchroneMode);
		IDisposable disposable = owapiclient as IDisposable;
		if (disposable != null)
		{
			disposable.Dispose();
		}
		return result;
	}

	internal unsafe static int OWToothSelect(char* IdPatientExternal, char* FDITeethNumber)
	{
		IXVEFENClient owapiclient = new IXVEFENClient();
		int result = owapiclient.ToothSelect(new string(IdPatientExternal), new string(FDITeethNumber));
		IDisposable disposable = owapiclient as IDisposable;
		if (disposable != null)
		{
			disposable.Dispose();
		}
		return result;
	}

	internal unsafe static int OWAppointmentAdd(char* IdPatientExternal, char* IDPratitionerExternal, char* IdChairExternal, char* Date, int Duration, [MarshalAs(UnmanagedType.U1)] bool Private)
	{
		IXVEFENClient owapiclient = new IXVEFENClient();
		// Duration is an int forwarded unchanged; its unit and valid range are left to
		// AppointmentAdd.
		int result = owapiclient.AppointmentAdd(new string(IdPatientExternal), new string(IDPratitionerExternal), new string(IdChairExternal), new string(Date), Duration, Private);
		IDisposable disposable = owapiclient as IDisposable;
		if (disposable != null)
		{
			disposable.Dispose();
		}
		return result;
	}

	internal unsafe static int OWAppointmentMove(char* IdPatientExternal, char* IDPratitionerExternal, char* IdChairExternal, char* OldDate, char* NewDate, int NewDuration, [MarshalAs(UnmanagedType.U1)] bool Private)
	{
		IXVEFENClient owapiclient = new IXVEFENClient();
		// The appointment is identified by patient, practitioner, chair and OldDate; NewDate and
		// NewDuration give its new slot.
		int result = owapiclient.AppointmentMove(new string(IdPatientExternal), new string(IDPratitionerExternal), new string(IdChairExternal), new string(OldDate), new string(NewDate), NewDuration, Private);
		IDisposable disposable = owapiclient as IDisposable;
		if (disposable != null)
		{
			disposable.Dispose();
		}
		return result;
	}

	internal unsafe static int OWAppointmentDelete(char* IdPatientExternal, char* IDPratitionerExternal, char* IdChairExternal, char* Date)
	{
		IXVEFENClient owapiclient = new IXVEFENClient();
		int result = owapiclient.AppointmentDelete(new string(IdPatientExternal), new string(IDPratitionerExternal), new string(IdChairExternal), new string(Date));
		IDisposable disposable = owapiclient as IDisposable;
		if (disposable != null)
		{
			disposable.Dispose();
		}
		return result;
	}

	internal unsafe static int OWAppointmentStatus(char* IdPatientExternal, char* IDPratitionerExternal, char* IdChairExternal, char* Date, RDVStatus Status)
	{
		IXVEFENClient owapiclient = new IXVEFENClient();
		// The RDVStatus enum crosses into the client as its underlying integer value.
		int result = owapiclient.AppointmentStatus(new string(IdPatientExternal), new string(IDPratitionerExternal), new string(IdChairExternal), new string(Date), (int)Status);
		IDisposable disposable = owapiclient as IDisposable;
		if (disposable != null)
		{
			disposable.Dispose();
		}
		return result;
	}
}
