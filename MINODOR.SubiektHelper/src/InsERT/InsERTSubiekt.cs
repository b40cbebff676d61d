/*
 * Declares COM interop views of the application object, its documents and their line items. These
 * let callers move from an Aplikacja to its Okno and Baza, from a document collection to a
 * SuDokument, and from a document to its lines. Collection methods return untyped IDispatch
 * objects that the caller casts to the interface declared here. Document fields are VARIANT
 * properties whose getter and setter share one DispId.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Windows.Forms;

namespace InsERT
{
	[Guid("F86219C4-E1C0-47A7-BC55-3C0D03761F3D"), DefaultMember("Baza"), TypeIdentifier]
	[ComImport]
	public interface Aplikacja : _GTA
	{
		/// <summary>
		/// Okno and Baza come back as typed interfaces, so no cast is needed. Baza is also the
		/// default member, at DispId 0.
		/// </summary>
		[DispId(5)]
		Okno Okno
		{
			[DispId(5)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(0)]
		Baza Baza
		{
			[DispId(0)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	[Guid("0A5AAC69-C5F3-412C-A924-FAC9F4F3923E"), DefaultMember("Identyfikator"), TypeIdentifier]
	[ComImport]
	public interface IWcDokument : _Obiekt
	{
		[DispId(0)]
		object Identyfikator
		{
			[DispId(0)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
		}

		/// <summary>
		/// bTylkoPokaz defaults to false, so Wyswietl() and Wyswietl(false) make the same call.
		/// </summary>
		[DispId(61439)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Wyswietl([In] bool bTylkoPokaz = false);

		/// <summary>
		/// Typed as IWcPozycje, whose Dodaj returns an object that must be cast to IWcPozycja
		/// before StanFaktyczny can be set.
		/// </summary>
		[DispId(101)]
		IWcPozycje Pozycje
		{
			[DispId(101)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}
	}

	[Guid("307119E9-A071-4D52-92C1-64E6383D5709"), TypeIdentifier]
	[ComImport]
	public interface IWcPozycja : _GTA
	{
		/// <summary>
		/// Because this is a VARIANT, the runtime type of the value read back comes from the
		/// server, not from what was assigned.
		/// </summary>
		[DispId(114)]
		object StanFaktyczny
		{
			[DispId(114)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Struct)]
			set;

			[DispId(114)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
		}
	}

	[Guid("3E5F602E-A446-4734-BAF0-88BD69459DEF"), DefaultMember("Element"), TypeIdentifier]
	[ComImport]
	public interface IWcPozycje : _Kolekcja
	{
		/// <summary>
		/// Val can be omitted. The added line comes back as IDispatch and must be cast to
		/// IWcPozycja.
		/// </summary>
		[DispId(61438)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object Dodaj([In] [Optional] [MarshalAs(UnmanagedType.Struct)] object Val);
	}

	[Guid("215149CE-BABA-4132-9541-8D6AB0457619"), DefaultMember("Element"), TypeIdentifier]
	[ComImport]
	public interface SuDokumenty : _Kolekcja
	{
		/// <summary>
		/// Both members return an untyped IDispatch object, which must be cast to SuDokument before
		/// use.
		/// </summary>
		[DispId(61437)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object Wczytaj([In] [MarshalAs(UnmanagedType.Struct)] object Id);

		[DispId(61438)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[return: MarshalAs(UnmanagedType.IDispatch)]
		object Dodaj([In] [Optional] [MarshalAs(UnmanagedType.Struct)] object Val);
	}

	[Guid("B87D03F2-9801-483C-AF9E-B00C2532226E"), TypeIdentifier]
	[ComImport]
	public interface SuDokument : _Obiekt
	{
		[DispId(0)]
		object Identyfikator
		{
			[DispId(0)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
		}

		[DispId(61439)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Wyswietl([In] bool bTylkoPokaz = false);

		/// <summary>
		/// Takes no arguments and returns nothing, so a failure can only surface as an exception
		/// from the COM call.
		/// </summary>
		[DispId(61438)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void Zapisz();

		[DispId(101)]
		SuPozycje Pozycje
		{
			[DispId(101)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Interface)]
			get;
		}

		[DispId(166)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		void NaPodstawie([In] [MarshalAs(UnmanagedType.Struct)] object Val);

		/// <summary>
		/// Both accessors share DispId 117. The value is a VARIANT, so an Identyfikator read from a
		/// Kontrahent is type-compatible with it.
		/// </summary>
		[DispId(117)]
		object KontrahentId
		{
			[DispId(117)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Struct)]
			set;

			[DispId(117)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
		}

		[DispId(118)]
		object OdbiorcaId
		{
			[DispId(118)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Struct)]
			set;

			[DispId(118)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
		}

		[DispId(156)]
		object StatusDokumentu
		{
			[DispId(156)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Struct)]
			set;

			[DispId(156)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
		}

		/// <summary>
		/// IndexerName exposes this as the COM parameterized property PoleWlasne, while C# code
		/// writes dok["name"]. The name is marshalled as a BSTR and the value as a VARIANT in both
		/// directions.
		/// </summary>
		[DispId(173)]
		[IndexerName("PoleWlasne")]
		object this[[MarshalAs(UnmanagedType.BStr)] [In] string bstrNazwa]
		{
			[DispId(173)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[param: In]
			[param: MarshalAs(UnmanagedType.Struct)]
			set;

			[DispId(173)]
			[MethodImpl(MethodImplOptions.InternalCall)]
			[return: MarshalAs(UnmanagedType.Struct)]
			get;
		}
	}
}
