/*
 * Builds the WPF resource keys the rest of the UI uses to find shared settings: font sizes and
 * families, window title bar and grip sizes, raster and grid sizes, and date bounds. Each static
 * property returns a fresh ComponentResourceKey made from the Constants type and the ConstantKeys
 * member with the same name. A resource definition and a consumer that both read the same property
 * get keys that compare equal. The keys hold no values; whatever resource is registered under a
 * key supplies the actual size, family or date. No state is shared and no call order is required.
 */
using System.Windows;
using System.Windows.Controls;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore
{
	/// <summary>
	/// Has no instance state and every member is static, so the class only groups the keys and
	/// supplies the type that anchors them. Passing typeof(Constants) into each key ties equality
	/// to this exact type. A key built from another type with the same enum member is a different
	/// key and will not find these resources.
	/// </summary>
	public class Constants
	{
		/// <summary>
		/// Supplies the ResourceId half of every key. Members get implicit int values from 0 upward
		/// in declaration order, so FontSizeDefaultConstant is 0 and FontSizeBigConstant is 1.
		/// Lookups compare the boxed enum, which checks both type and value. So
		/// ConstantKeys.FontSizeDefaultConstant never matches a plain int 0, or the string
		/// "FontSizeDefaultConstant" written as a ResourceId in markup.
		/// </summary>
		public enum ConstantKeys
		{
			/// <summary>
			/// Adding a member here does not by itself give a usable resource. A matching property
			/// below must return a key built from it, and a resource must be registered under that
			/// key before any lookup finds a value.
			/// </summary>
			FontSizeDefaultConstant,
			FontSizeBigConstant,
			FontSizeTitleBarConstant,
			FontSizeHeadline1Constant,
			FontSizeHeadline2Constant,
			FontSizeHeadline3Constant,
			FontSizeHeadline4Constant,
			/// <summary>
			/// The two font family entries drop the Constant suffix that most neighbours carry. The
			/// name only sets the identifier, and the property of the same name below is the one
			/// consumers use.
			/// </summary>
			DefaultFontFamily,
			HeadlineFontFamily,
			/// <summary>
			/// The window entries are separate ids, so a main window setting and the tool window
			/// title bar height can each hold their own value. Changing one resource leaves the
			/// others as they are.
			/// </summary>
			MainWindowTitleBarHeightConstant,
			MainWindowEdgeGripWidthConstant,
			MainWindowCornerGripWidthConstant,
			ToolWindowTitleBarHeightConstant,
			/// <summary>
			/// The number in each raster name is part of the identifier only; the key itself
			/// carries no number. Renaming a member therefore changes no size. The sequence has
			/// gaps, for example nothing between 12 and 14 or between 15 and 18, so a size without
			/// a member here needs a new member and a matching property before it can be looked up.
			/// </summary>
			RasterWidth1Constant,
			RasterWidth2Constant,
			RasterWidth3Constant,
			RasterWidth4Constant,
			RasterWidth5Constant,
			RasterWidth6Constant,
			RasterWidth7Constant,
			RasterWidth8Constant,
			RasterWidth9Constant,
			RasterWidth10Constant,
			RasterWidth11Constant,
			RasterWidth12Constant,
			RasterWidth14Constant,
			RasterWidth15Constant,
			RasterWidth18Constant,
			RasterWidth19Constant,
			RasterWidth20Constant,
			RasterWidth22Constant,
			RasterWidth24Constant,
			RasterWidth30Constant,
			RasterWidth40Constant,
			RasterWidth44Constant,
			RasterWidth50Constant,
			RasterWidth60Constant,
			RasterWidth64Constant,
			RasterWidth70Constant,
			RasterWidth80Constant,
			RasterWidth90Constant,
			RasterWidth100Constant,
			RasterWidth110Constant,
			RasterWidth120Constant,
			RasterWidth130Constant,
			RasterWidth140Constant,
			RasterWidth150Constant,
			RasterWidth160Constant,
			/// <summary>
			/// Height members are distinct from width members with the same number.
			/// RasterHeight10Constant and RasterWidth10Constant have different enum values, so they
			/// form different keys that can resolve to different resources.
			/// </summary>
			RasterHeight1Constant,
			RasterHeight2Constant,
			RasterHeight3Constant,
			RasterHeight4Constant,
			RasterHeight5Constant,
			RasterHeight6Constant,
			RasterHeight7Constant,
			RasterHeight8Constant,
			RasterHeight9Constant,
			RasterHeight10Constant,
			RasterHeight11Constant,
			RasterHeight12Constant,
			RasterHeight14Constant,
			RasterHeight15Constant,
			RasterHeight20Constant,
			RasterHeight21Constant,
			RasterHeight22Constant,
			RasterHeight24Constant,
			RasterHeight30Constant,
			RasterHeight34Constant,
			RasterHeight40Constant,
			RasterHeight42Constant,
			RasterHeight45Constant,
			RasterHeight50Constant,
			RasterHeight60Constant,
			RasterHeight63Constant,
			RasterHeight64Constant,
			RasterHeight66Constant,
			RasterHeight68Constant,
			RasterHeight70Constant,
			RasterHeight73Constant,
			RasterHeight80Constant,
			RasterHeight90Constant,
			RasterHeight100Constant,
			RasterHeight105Constant,
			RasterHeight110Constant,
			RasterHeight120Constant,
			/// <summary>
			/// The grid widths form their own run, separate from the raster widths.
			/// GridWidth5Constant and RasterWidth5Constant are different members and therefore
			/// different keys, even though both names carry the number 5.
			/// </summary>
			GridWidth1Constant,
			GridWidth2Constant,
			GridWidth3Constant,
			GridWidth4Constant,
			GridWidth5Constant,
			GridWidth6Constant,
			GridWidth7Constant,
			GridWidth8Constant,
			GridWidth9Constant,
			GridWidth10Constant,
			/// <summary>
			/// GridHeight12Constant sits inside the width run, between GridWidth10Constant and
			/// GridWidth15Constant. Its position only sets its numeric value, so it still yields a
			/// key of its own. Moving it would shift the implicit values of the members after it.
			/// Lookups made through the properties on both the defining and the consuming side
			/// would still match.
			/// </summary>
			GridHeight12Constant,
			GridWidth15Constant,
			GridWidth20Constant,
			GridWidth21Constant,
			GridWidth22Constant,
			GridWidth25Constant,
			GridWidth30Constant,
			GridWidth35Constant,
			GridWidth40Constant,
			GridWidth50Constant,
			GridWidth60Constant,
			GridWidth70Constant,
			GridWidth80Constant,
			/// <summary>
			/// The grid heights use their own identifiers. GridHeight1Constant does not equal
			/// GridWidth1Constant or RasterHeight1Constant, so each of these keys can carry a
			/// different value.
			/// </summary>
			GridHeight1Constant,
			GridHeight2Constant,
			GridHeight3Constant,
			GridHeight4Constant,
			GridHeight5Constant,
			GridHeight6Constant,
			GridHeight7Constant,
			GridHeight8Constant,
			GridHeight9Constant,
			GridHeight10Constant,
			GridHeight14Constant,
			GridHeight16Constant,
			GridHeight20Constant,
			GridHeight30Constant,
			GridHeight60Constant,
			/// <summary>
			/// Nothing in these date members states what type of value is registered under them. A
			/// consumer must cast the resolved resource to whatever type the registered value
			/// actually has.
			/// </summary>
			MinDateConstant,
			MaxDateConstant,
			/// <summary>
			/// This is the last member. Appending new members after it leaves every earlier
			/// implicit value unchanged, while inserting one in the middle renumbers all members
			/// that follow it.
			/// </summary>
			MaxDateTimeValue
		}

		/// <summary>
		/// Returns a new key object on every read rather than a cached one. Two reads give distinct
		/// instances that Equals treats as the same key, because ComponentResourceKey compares
		/// TypeInTargetAssembly and ResourceId. As a static property, it can be referenced from
		/// XAML through x:Static, either as the key of a resource or inside a StaticResource or
		/// DynamicResource lookup.
		/// </summary>
		public static ComponentResourceKey FontSizeDefaultConstant
		{
			get
			{
				// The contract is typeof(Constants) paired with the enum member of the same name,
				// and every property in the class follows it. A property that passed a different
				// member would share another property's resource without any error being raised.
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.FontSizeDefaultConstant);
			}
		}

		public static ComponentResourceKey FontSizeBigConstant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.FontSizeBigConstant);
			}
		}

		public static ComponentResourceKey FontSizeTitleBarConstant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.FontSizeTitleBarConstant);
			}
		}

		public static ComponentResourceKey FontSizeHeadline1Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.FontSizeHeadline1Constant);
			}
		}

		public static ComponentResourceKey FontSizeHeadline2Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.FontSizeHeadline2Constant);
			}
		}

		public static ComponentResourceKey FontSizeHeadline3Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.FontSizeHeadline3Constant);
			}
		}

		public static ComponentResourceKey FontSizeHeadline4Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.FontSizeHeadline4Constant);
			}
		}

		/// <summary>
		/// This key is built exactly like the font size keys; nothing in the key says the resource
		/// is a font family. A consumer assigning the result to a FontFamily property depends on
		/// the registered value having that type.
		/// </summary>
		public static ComponentResourceKey DefaultFontFamily
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.DefaultFontFamily);
			}
		}

		public static ComponentResourceKey HeadlineFontFamily
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.HeadlineFontFamily);
			}
		}

		/// <summary>
		/// Distinct from ToolWindowTitleBarHeightConstant because the two use different enum
		/// members. Each title bar height can therefore be set independently.
		/// </summary>
		public static ComponentResourceKey MainWindowTitleBarHeightConstant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.MainWindowTitleBarHeightConstant);
			}
		}

		/// <summary>
		/// The edge grip and corner grip widths are separate keys. Setting only one of the two
		/// resources leaves a lookup of the other unresolved.
		/// </summary>
		public static ComponentResourceKey MainWindowEdgeGripWidthConstant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.MainWindowEdgeGripWidthConstant);
			}
		}

		public static ComponentResourceKey MainWindowCornerGripWidthConstant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.MainWindowCornerGripWidthConstant);
			}
		}

		public static ComponentResourceKey ToolWindowTitleBarHeightConstant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.ToolWindowTitleBarHeightConstant);
			}
		}

		/// <summary>
		/// Each read builds a new key, so code that reads these properties repeatedly, for example
		/// in a loop, creates one small object per read. Holding the returned key in a local avoids
		/// the repeated allocation and gives the same lookup result, since equal keys resolve
		/// alike.
		/// </summary>
		public static ComponentResourceKey RasterWidth1Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth1Constant);
			}
		}

		public static ComponentResourceKey RasterWidth2Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth2Constant);
			}
		}

		public static ComponentResourceKey RasterWidth3Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth3Constant);
			}
		}

		public static ComponentResourceKey RasterWidth4Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth4Constant);
			}
		}

		public static ComponentResourceKey RasterWidth5Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth5Constant);
			}
		}

		public static ComponentResourceKey RasterWidth6Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth6Constant);
			}
		}

		public static ComponentResourceKey RasterWidth7Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth7Constant);
			}
		}

		public static ComponentResourceKey RasterWidth8Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth8Constant);
			}
		}

		public static ComponentResourceKey RasterWidth9Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth9Constant);
			}
		}

		public static ComponentResourceKey RasterWidth10Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth10Constant);
			}
		}

		public static ComponentResourceKey RasterWidth11Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth11Constant);
			}
		}

		public static ComponentResourceKey RasterWidth12Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth12Constant);
			}
		}

		public static ComponentResourceKey RasterWidth14Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth14Constant);
			}
		}

		public static ComponentResourceKey RasterWidth15Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth15Constant);
			}
		}

		public static ComponentResourceKey RasterWidth18Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth18Constant);
			}
		}

		public static ComponentResourceKey RasterWidth19Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth19Constant);
			}
		}

		public static ComponentResourceKey RasterWidth20Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth20Constant);
			}
		}

		public static ComponentResourceKey RasterWidth22Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth22Constant);
			}
		}

		public static ComponentResourceKey RasterWidth24Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth24Constant);
			}
		}

		public static ComponentResourceKey RasterWidth30Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth30Constant);
			}
		}

		public static ComponentResourceKey RasterWidth40Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth40Constant);
			}
		}

		public static ComponentResourceKey RasterWidth44Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth44Constant);
			}
		}

		public static ComponentResourceKey RasterWidth50Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth50Constant);
			}
		}

		public static ComponentResourceKey RasterWidth60Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth60Constant);
			}
		}

		public static ComponentResourceKey RasterWidth64Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth64Constant);
			}
		}

		public static ComponentResourceKey RasterWidth70Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth70Constant);
			}
		}

		public static ComponentResourceKey RasterWidth80Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth80Constant);
			}
		}

		public static ComponentResourceKey RasterWidth90Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth90Constant);
			}
		}

		public static ComponentResourceKey RasterWidth100Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth100Constant);
			}
		}

		public static ComponentResourceKey RasterWidth110Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth110Constant);
			}
		}

		public static ComponentResourceKey RasterWidth120Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth120Constant);
			}
		}

		public static ComponentResourceKey RasterWidth130Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth130Constant);
			}
		}

		public static ComponentResourceKey RasterWidth140Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth140Constant);
			}
		}

		public static ComponentResourceKey RasterWidth150Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth150Constant);
			}
		}

		public static ComponentResourceKey RasterWidth160Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterWidth160Constant);
			}
		}

		/// <summary>
		/// Compares unequal to RasterWidth1Constant even though both names carry the number 1.
		/// Their enum members have different values, so the two resources may hold different sizes.
		/// </summary>
		public static ComponentResourceKey RasterHeight1Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight1Constant);
			}
		}

		public static ComponentResourceKey RasterHeight2Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight2Constant);
			}
		}

		public static ComponentResourceKey RasterHeight3Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight3Constant);
			}
		}

		public static ComponentResourceKey RasterHeight4Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight4Constant);
			}
		}

		public static ComponentResourceKey RasterHeight5Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight5Constant);
			}
		}

		public static ComponentResourceKey RasterHeight6Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight6Constant);
			}
		}

		public static ComponentResourceKey RasterHeight7Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight7Constant);
			}
		}

		public static ComponentResourceKey RasterHeight8Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight8Constant);
			}
		}

		public static ComponentResourceKey RasterHeight9Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight9Constant);
			}
		}

		public static ComponentResourceKey RasterHeight10Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight10Constant);
			}
		}

		public static ComponentResourceKey RasterHeight11Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight11Constant);
			}
		}

		public static ComponentResourceKey RasterHeight12Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight12Constant);
			}
		}

		public static ComponentResourceKey RasterHeight14Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight14Constant);
			}
		}

		public static ComponentResourceKey RasterHeight15Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight15Constant);
			}
		}

		public static ComponentResourceKey RasterHeight20Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight20Constant);
			}
		}

		public static ComponentResourceKey RasterHeight21Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight21Constant);
			}
		}

		public static ComponentResourceKey RasterHeight22Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight22Constant);
			}
		}

		public static ComponentResourceKey RasterHeight24Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight24Constant);
			}
		}

		public static ComponentResourceKey RasterHeight30Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight30Constant);
			}
		}

		public static ComponentResourceKey RasterHeight34Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight34Constant);
			}
		}

		public static ComponentResourceKey RasterHeight40Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight40Constant);
			}
		}

		public static ComponentResourceKey RasterHeight42Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight42Constant);
			}
		}

		public static ComponentResourceKey RasterHeight45Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight45Constant);
			}
		}

		public static ComponentResourceKey RasterHeight50Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight50Constant);
			}
		}

		public static ComponentResourceKey RasterHeight60Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight60Constant);
			}
		}

		public static ComponentResourceKey RasterHeight63Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight63Constant);
			}
		}

		public static ComponentResourceKey RasterHeight64Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight64Constant);
			}
		}

		public static ComponentResourceKey RasterHeight66Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight66Constant);
			}
		}

		public static ComponentResourceKey RasterHeight68Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight68Constant);
			}
		}

		public static ComponentResourceKey RasterHeight70Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight70Constant);
			}
		}

		public static ComponentResourceKey RasterHeight73Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight73Constant);
			}
		}

		public static ComponentResourceKey RasterHeight80Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight80Constant);
			}
		}

		public static ComponentResourceKey RasterHeight90Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight90Constant);
			}
		}

		public static ComponentResourceKey RasterHeight100Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight100Constant);
			}
		}

		public static ComponentResourceKey RasterHeight105Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight105Constant);
			}
		}

		public static ComponentResourceKey RasterHeight110Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight110Constant);
			}
		}

		public static ComponentResourceKey RasterHeight120Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.RasterHeight120Constant);
			}
		}

		/// <summary>
		/// Separate from RasterWidth1Constant. The grid and raster families share no keys, so
		/// changing a grid resource does not affect any raster lookup.
		/// </summary>
		public static ComponentResourceKey GridWidth1Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth1Constant);
			}
		}

		public static ComponentResourceKey GridWidth2Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth2Constant);
			}
		}

		public static ComponentResourceKey GridWidth3Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth3Constant);
			}
		}

		public static ComponentResourceKey GridWidth4Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth4Constant);
			}
		}

		public static ComponentResourceKey GridWidth5Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth5Constant);
			}
		}

		public static ComponentResourceKey GridWidth6Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth6Constant);
			}
		}

		public static ComponentResourceKey GridWidth7Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth7Constant);
			}
		}

		public static ComponentResourceKey GridWidth8Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth8Constant);
			}
		}

		public static ComponentResourceKey GridWidth9Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth9Constant);
			}
		}

		public static ComponentResourceKey GridWidth10Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth10Constant);
			}
		}

		/// <summary>
		/// Declared among the grid width properties, like its enum member, but it builds its key
		/// from GridHeight12Constant. It resolves whatever is registered under that height id.
		/// </summary>
		public static ComponentResourceKey GridHeight12Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridHeight12Constant);
			}
		}

		public static ComponentResourceKey GridWidth15Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth15Constant);
			}
		}

		public static ComponentResourceKey GridWidth20Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth20Constant);
			}
		}

		public static ComponentResourceKey GridWidth21Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth21Constant);
			}
		}

		public static ComponentResourceKey GridWidth22Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth22Constant);
			}
		}

		public static ComponentResourceKey GridWidth25Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth25Constant);
			}
		}

		public static ComponentResourceKey GridWidth30Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth30Constant);
			}
		}

		public static ComponentResourceKey GridWidth35Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth35Constant);
			}
		}

		public static ComponentResourceKey GridWidth40Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth40Constant);
			}
		}

		public static ComponentResourceKey GridWidth50Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth50Constant);
			}
		}

		public static ComponentResourceKey GridWidth60Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth60Constant);
			}
		}

		public static ComponentResourceKey GridWidth70Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth70Constant);
			}
		}

		public static ComponentResourceKey GridWidth80Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridWidth80Constant);
			}
		}

		/// <summary>
		/// The grid height properties follow the same pattern as all the others: a new key per
		/// read, equal to every other key built from this type and member.
		/// </summary>
		public static ComponentResourceKey GridHeight1Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridHeight1Constant);
			}
		}

		public static ComponentResourceKey GridHeight2Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridHeight2Constant);
			}
		}

		public static ComponentResourceKey GridHeight3Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridHeight3Constant);
			}
		}

		public static ComponentResourceKey GridHeight4Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridHeight4Constant);
			}
		}

		public static ComponentResourceKey GridHeight5Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridHeight5Constant);
			}
		}

		public static ComponentResourceKey GridHeight6Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridHeight6Constant);
			}
		}

		public static ComponentResourceKey GridHeight7Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridHeight7Constant);
			}
		}

		public static ComponentResourceKey GridHeight8Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridHeight8Constant);
			}
		}

		public static ComponentResourceKey GridHeight9Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridHeight9Constant);
			}
		}

		public static ComponentResourceKey GridHeight10Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridHeight10Constant);
			}
		}

		public static ComponentResourceKey GridHeight14Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridHeight14Constant);
			}
		}

		public static ComponentResourceKey GridHeight16Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridHeight16Constant);
			}
		}

		public static ComponentResourceKey GridHeight20Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridHeight20Constant);
			}
		}

		public static ComponentResourceKey GridHeight30Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridHeight30Constant);
			}
		}

		public static ComponentResourceKey GridHeight60Constant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.GridHeight60Constant);
			}
		}

		/// <summary>
		/// Reading this property reads no date; it only names the slot. Resolving the key with
		/// FrameworkElement.FindResource throws ResourceReferenceKeyNotFoundException when no
		/// resource is registered under it, while TryFindResource returns null in that case.
		/// </summary>
		public static ComponentResourceKey MinDateConstant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.MinDateConstant);
			}
		}

		/// <summary>
		/// MaxDateConstant and MaxDateTimeValue are different enum members and so different keys. A
		/// resource registered under one is not found through the other.
		/// </summary>
		public static ComponentResourceKey MaxDateConstant
		{
			get
			{
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.MaxDateConstant);
			}
		}

		/// <summary>
		/// The name lacks the Constant suffix but the key is built the same way. It is the last
		/// member of the enum and the last property.
		/// </summary>
		public static ComponentResourceKey MaxDateTimeValue
		{
			get
			{
				// Like every getter above, it passes typeof(Constants), so the key's Assembly
				// property reports the assembly that contains Constants. WPF uses that assembly
				// when it resolves a ComponentResourceKey from theme resources.
				return new ComponentResourceKey(typeof(Constants), ConstantKeys.MaxDateTimeValue);
			}
		}
	}

}
