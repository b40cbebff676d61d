/*
 * Declares local COM interop definitions for a stock-count manager, a contractor collection and
 * manager, a single contractor record, a window, and two enums. Callers get some objects back as a
 * bare IDispatch (from Wczytaj, for example) and cast them to the matching interface here. After
 * that, property reads and writes are forwarded to the COM object by DispId, and every
 * object-typed member travels as a VARIANT. TypeIdentifier makes each type equivalent to any other
 * definition with the same GUID, or the same scope and name, so instances can cross assembly
 * boundaries.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;

namespace InsERT
{
	/// <summary>
	/// The values are implicit: gtaAutentykacjaMieszana is 0 and gtaAutentykacjaWindows is 1. They
	/// must match the server's numbering, so no member should be inserted ahead of these.
	/// </summary>
	[TypeIdentifier("F1E91071-83CC-4766-90BA-E038B005ACE5", "InsERT.AutentykacjaEnum")]
	public enum AutentykacjaEnum
	{
		gtaAutentykacjaMieszana,
		gtaAutentykacjaWindows
	}

	[Guid("9707325D-4FAE-4EF2-8C94-B37628E38695"), TypeIdentifier]
	[ComImport]
	public interface InwentaryzacjaManager : _GTA
	{
		/// <summary>
		/// Returns the new document already typed as IWcDokument, unlike the Wczytaj members below,
		/// which hand back an untyped IDispatch object.
		/// </summary>
		[DispId(110)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.Interface)]
		IWcDokument Dodaj([In] [MarshalAs(UnmanagedType.Struct)] object vData);
	}

	[Guid("EAA3CBEB-5C51-441A-ABD2-267F4733EE3E"), DefaultMember("Element"), TypeIdentifier]
	[ComImport]
	public interface Kontrahenci : _Kolekcja
	{
		/// <summary>
		/// Returns a plain object that must be cast to Kontrahent before its fields can be read. Id
		/// is passed as a VARIANT.
		/// </summary>
		[DispId(61437)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object Wczytaj([In] [MarshalAs(UnmanagedType.Struct)] object Id);

		/// <summary>
		/// A bool return without MarshalAs uses the COM interop default, VARIANT_BOOL.
		/// </summary>
		[DispId(61436)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool Istnieje([In] [MarshalAs(UnmanagedType.Struct)] object Val);
	}

	[Guid("BF0A5F02-A66E-4A56-987E-AF9A8E55725D"), TypeIdentifier]
	[ComImport]
	public interface KontrahenciManager : _GTA
	{
		[DispId(61436)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		bool Istnieje([In] [MarshalAs(UnmanagedType.Struct)] object vId);

		[DispId(61437)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object Wczytaj([In] [MarshalAs(UnmanagedType.Struct)] object Id);
	}

	[Guid("B0AAA426-35E6-4893-B529-16ED0991D875"), DefaultMember("Identyfikator"), TypeIdentifier]
	[ComImport]
	public interface Kontrahent : _Obiekt
	{
		/// <summary>
		/// DispId 0 is the COM default-value member, which is why DefaultMember names
		/// Identyfikator. It has only a getter here.
		/// </summary>
		[DispId(0)]
		object Identyfikator
		{
			[DispId(0)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
		}

		[DispId(103)]
		object Nazwa
		{
			[DispId(103)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Struct)]
			set;

			[DispId(103)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
		}

		[DispId(105)]
		object Ulica
		{
			[DispId(105)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Struct)]
			set;

			[DispId(105)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
		}

		[DispId(109)]
		object Miejscowosc
		{
			[DispId(109)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Struct)]
			set;

			[DispId(109)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
		}

		[DispId(112)]
		object NIP
		{
			[DispId(112)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Struct)]
			set;

			[DispId(112)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
		}
	}

	[Guid("280260B3-08A8-4634-9729-0071888FABFD"), TypeIdentifier]
	[ComImport]
	public interface Okno : _GTA
	{
		/// <summary>
		/// Both accessors repeat DispId 2, so reading and writing Widoczne reach the same COM
		/// property.
		/// </summary>
		[DispId(2)]
		bool Widoczne
		{
			[DispId(2)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			set;

			[DispId(2)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			get;
		}
	}

	/// <summary>
	/// Numbering starts at 1, so the members run from 1 to 6 (gtaProduktGestor is 6). No member has
	/// the value 0, so default(ProduktEnum) is not a named product.
	/// </summary>
	[TypeIdentifier("F1E91071-83CC-4766-90BA-E038B005ACE5", "InsERT.ProduktEnum")]
	public enum ProduktEnum
	{
		gtaProduktSubiekt = 1,
		gtaProduktRachmistrz,
		gtaProduktRewizor,
		gtaProduktGratyfikant,
		gtaProduktMikroGratyfikant,
		gtaProduktGestor
	}
}
