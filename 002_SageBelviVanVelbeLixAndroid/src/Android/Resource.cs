using System;

namespace Sage.BelviVan.VelbeLix.Android
{
	[System.CodeDom.Compiler.GeneratedCodeAttribute ("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public class Resource
	{
		static Resource()
		{
			global::Android.Runtime.ResourceIdManager.UpdateIdValues ();
		}

		public static void UpdateIdValues ()
		{
			global::ModernHttpClient.Resource.String.library_name = global::Sage.BelviVan.VelbeLix.Android.Resource.String.library_name;
			global::Mono.Data.Sqlcipher.Resource.String.library_name = global::Sage.BelviVan.VelbeLix.Android.Resource.String.library_name;

			global::AndroidHUD.Resource.Attribute.ahBarColor = global::Sage.BelviVan.VelbeLix.Android.Resource.Attribute.ahBarColor;
			global::AndroidHUD.Resource.Attribute.ahBarLength = global::Sage.BelviVan.VelbeLix.Android.Resource.Attribute.ahBarLength;
			global::AndroidHUD.Resource.Attribute.ahBarWidth = global::Sage.BelviVan.VelbeLix.Android.Resource.Attribute.ahBarWidth;
			global::AndroidHUD.Resource.Attribute.ahCircleColor = global::Sage.BelviVan.VelbeLix.Android.Resource.Attribute.ahCircleColor;
			global::AndroidHUD.Resource.Attribute.ahDelayMillis = global::Sage.BelviVan.VelbeLix.Android.Resource.Attribute.ahDelayMillis;
			global::AndroidHUD.Resource.Attribute.ahRadius = global::Sage.BelviVan.VelbeLix.Android.Resource.Attribute.ahRadius;
			global::AndroidHUD.Resource.Attribute.ahRimColor = global::Sage.BelviVan.VelbeLix.Android.Resource.Attribute.ahRimColor;
			global::AndroidHUD.Resource.Attribute.ahRimWidth = global::Sage.BelviVan.VelbeLix.Android.Resource.Attribute.ahRimWidth;
			global::AndroidHUD.Resource.Attribute.ahSpinSpeed = global::Sage.BelviVan.VelbeLix.Android.Resource.Attribute.ahSpinSpeed;
			global::AndroidHUD.Resource.Attribute.ahText = global::Sage.BelviVan.VelbeLix.Android.Resource.Attribute.ahText;
			global::AndroidHUD.Resource.Attribute.ahTextColor = global::Sage.BelviVan.VelbeLix.Android.Resource.Attribute.ahTextColor;
			global::AndroidHUD.Resource.Attribute.ahTextSize = global::Sage.BelviVan.VelbeLix.Android.Resource.Attribute.ahTextSize;
			global::AndroidHUD.Resource.Drawable.ic_errorstatus = global::Sage.BelviVan.VelbeLix.Android.Resource.Drawable.ic_errorstatus;
			global::AndroidHUD.Resource.Drawable.ic_successstatus = global::Sage.BelviVan.VelbeLix.Android.Resource.Drawable.ic_successstatus;
			global::AndroidHUD.Resource.Drawable.roundedbg = global::Sage.BelviVan.VelbeLix.Android.Resource.Drawable.roundedbg;
			global::AndroidHUD.Resource.Drawable.roundedbgdark = global::Sage.BelviVan.VelbeLix.Android.Resource.Drawable.roundedbgdark;
			global::AndroidHUD.Resource.Id.loadingImage = global::Sage.BelviVan.VelbeLix.Android.Resource.Id.loadingImage;
			global::AndroidHUD.Resource.Id.loadingProgressBar = global::Sage.BelviVan.VelbeLix.Android.Resource.Id.loadingProgressBar;
			global::AndroidHUD.Resource.Id.loadingProgressWheel = global::Sage.BelviVan.VelbeLix.Android.Resource.Id.loadingProgressWheel;
			global::AndroidHUD.Resource.Id.textViewStatus = global::Sage.BelviVan.VelbeLix.Android.Resource.Id.textViewStatus;
			global::AndroidHUD.Resource.Layout.loading = global::Sage.BelviVan.VelbeLix.Android.Resource.Layout.loading;
			global::AndroidHUD.Resource.Layout.loadingimage = global::Sage.BelviVan.VelbeLix.Android.Resource.Layout.loadingimage;
			global::AndroidHUD.Resource.Layout.loadingprogress = global::Sage.BelviVan.VelbeLix.Android.Resource.Layout.loadingprogress;
			global::AndroidHUD.Resource.String.library_name = global::Sage.BelviVan.VelbeLix.Android.Resource.String.library_name;

			global::AndroidHUD.Resource.Styleable.ProgressWheel = global::Sage.BelviVan.VelbeLix.Android.Resource.Styleable.ProgressWheel;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarColor = global::Sage.BelviVan.VelbeLix.Android.Resource.Styleable.ProgressWheel_ahBarColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarLength = global::Sage.BelviVan.VelbeLix.Android.Resource.Styleable.ProgressWheel_ahBarLength;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahBarWidth = global::Sage.BelviVan.VelbeLix.Android.Resource.Styleable.ProgressWheel_ahBarWidth;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahCircleColor = global::Sage.BelviVan.VelbeLix.Android.Resource.Styleable.ProgressWheel_ahCircleColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahDelayMillis = global::Sage.BelviVan.VelbeLix.Android.Resource.Styleable.ProgressWheel_ahDelayMillis;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRadius = global::Sage.BelviVan.VelbeLix.Android.Resource.Styleable.ProgressWheel_ahRadius;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRimColor = global::Sage.BelviVan.VelbeLix.Android.Resource.Styleable.ProgressWheel_ahRimColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahRimWidth = global::Sage.BelviVan.VelbeLix.Android.Resource.Styleable.ProgressWheel_ahRimWidth;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahSpinSpeed = global::Sage.BelviVan.VelbeLix.Android.Resource.Styleable.ProgressWheel_ahSpinSpeed;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahText = global::Sage.BelviVan.VelbeLix.Android.Resource.Styleable.ProgressWheel_ahText;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahTextColor = global::Sage.BelviVan.VelbeLix.Android.Resource.Styleable.ProgressWheel_ahTextColor;
			global::AndroidHUD.Resource.Styleable.ProgressWheel_ahTextSize = global::Sage.BelviVan.VelbeLix.Android.Resource.Styleable.ProgressWheel_ahTextSize;
			global::Xamarin.Forms.Platform.Resource.String.ApplicationName = global::Sage.BelviVan.VelbeLix.Android.Resource.String.ApplicationName;
			global::Xamarin.Forms.Platform.Resource.String.Hello = global::Sage.BelviVan.VelbeLix.Android.Resource.String.Hello;
		}

		public class Array
		{

			// aapt resource value: 0x7f090002
			public const int compromise_check = 2131296258;
			
			// aapt resource value: 0x7f090001
			public const int device_compromise_options = 2131296257;

			// aapt resource value: 0x7f090000
			public const int status_colors = 2131296256;

			static Array()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Array()
			{
			}
		}
		
		public class Attribute
		{
			
			// aapt resource value: 0x7f010000
			public const int adSize = 2130771968;
			
			// aapt resource value: 0x7f010001
			public const int adSizes = 2130771969;
			
			// aapt resource value: 0x7f010002
			public const int adUnitId = 2130771970;
			
			// aapt resource value: 0x7f010015
			public const int ahBarColor = 2130771989;
			
			// aapt resource value: 0x7f01001d
			public const int ahBarLength = 2130771997;
			
			// aapt resource value: 0x7f01001c
			public const int ahBarWidth = 2130771996;
			
			// aapt resource value: 0x7f01001a
			public const int ahCircleColor = 2130771994;
			
			// aapt resource value: 0x7f010019
			public const int ahDelayMillis = 2130771993;
			
			// aapt resource value: 0x7f01001b
			public const int ahRadius = 2130771995;
			
			// aapt resource value: 0x7f010016
			public const int ahRimColor = 2130771990;
			
			// aapt resource value: 0x7f010017
			public const int ahRimWidth = 2130771991;
			
			// aapt resource value: 0x7f010018
			public const int ahSpinSpeed = 2130771992;
			
			// aapt resource value: 0x7f010012
			public const int ahText = 2130771986;
			
			// aapt resource value: 0x7f010013
			public const int ahTextColor = 2130771987;
			
			// aapt resource value: 0x7f010014
			public const int ahTextSize = 2130771988;
			
			// aapt resource value: 0x7f010005
			public const int circleCrop = 2130771973;
			
			// aapt resource value: 0x7f01000a
			public const int com_facebook_auxiliary_view_position = 2130771978;
			
			// aapt resource value: 0x7f01000c
			public const int com_facebook_confirm_logout = 2130771980;
			
			// aapt resource value: 0x7f010006
			public const int com_facebook_foreground_color = 2130771974;
			
			// aapt resource value: 0x7f01000b
			public const int com_facebook_horizontal_alignment = 2130771979;
			
			// aapt resource value: 0x7f010011
			public const int com_facebook_is_cropped = 2130771985;
			
			// aapt resource value: 0x7f01000d
			public const int com_facebook_login_text = 2130771981;
			
			// aapt resource value: 0x7f01000e
			public const int com_facebook_logout_text = 2130771982;
			
			// aapt resource value: 0x7f010007
			public const int com_facebook_object_id = 2130771975;
			
			// aapt resource value: 0x7f010008
			public const int com_facebook_object_type = 2130771976;
			
			// aapt resource value: 0x7f010010
			public const int com_facebook_preset_size = 2130771984;
			
			// aapt resource value: 0x7f010009
			public const int com_facebook_style = 2130771977;
			
			// aapt resource value: 0x7f01000f
			public const int com_facebook_tooltip_mode = 2130771983;
			
			// aapt resource value: 0x7f010004
			public const int imageAspectRatio = 2130771972;
			
			// aapt resource value: 0x7f010003
			public const int imageAspectRatioAdjust = 2130771971;
			
			static Attribute()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Attribute()
			{
			}
		}
		
		public class Color
		{
			
			// aapt resource value: 0x7f060017
			public const int actionMenuTextColor = 2131099671;
			
			// aapt resource value: 0x7f06001f
			public const int black = 2131099679;
			
			// aapt resource value: 0x7f06000a
			public const int com_facebook_blue = 2131099658;
			
			// aapt resource value: 0x7f06000b
			public const int com_facebook_button_background_color = 2131099659;
			
			// aapt resource value: 0x7f06000c
			public const int com_facebook_button_background_color_disabled = 2131099660;
			
			// aapt resource value: 0x7f06000d
			public const int com_facebook_button_background_color_pressed = 2131099661;
			
			// aapt resource value: 0x7f06000e
			public const int com_facebook_button_like_background_color_selected = 2131099662;
			
			// aapt resource value: 0x7f06000f
			public const int com_facebook_button_login_silver_background_color = 2131099663;
			
			// aapt resource value: 0x7f060010
			public const int com_facebook_button_login_silver_background_color_pressed = 2131099664;
			
			// aapt resource value: 0x7f060011
			public const int com_facebook_button_send_background_color = 2131099665;
			
			// aapt resource value: 0x7f060012
			public const int com_facebook_button_send_background_color_pressed = 2131099666;
			
			// aapt resource value: 0x7f060013
			public const int com_facebook_likeboxcountview_border_color = 2131099667;
			
			// aapt resource value: 0x7f060014
			public const int com_facebook_likeboxcountview_text_color = 2131099668;
			
			// aapt resource value: 0x7f060015
			public const int com_facebook_likeview_text_color = 2131099669;
			
			// aapt resource value: 0x7f060016
			public const int com_facebook_share_button_text_color = 2131099670;
			
			// aapt resource value: 0x7f060009
			public const int common_action_bar_splitter = 2131099657;
			
			// aapt resource value: 0x7f060000
			public const int common_signin_btn_dark_text_default = 2131099648;
			
			// aapt resource value: 0x7f060002
			public const int common_signin_btn_dark_text_disabled = 2131099650;
			
			// aapt resource value: 0x7f060003
			public const int common_signin_btn_dark_text_focused = 2131099651;
			
			// aapt resource value: 0x7f060001
			public const int common_signin_btn_dark_text_pressed = 2131099649;
			
			// aapt resource value: 0x7f060008
			public const int common_signin_btn_default_background = 2131099656;
			
			// aapt resource value: 0x7f060004
			public const int common_signin_btn_light_text_default = 2131099652;
			
			// aapt resource value: 0x7f060006
			public const int common_signin_btn_light_text_disabled = 2131099654;
			
			// aapt resource value: 0x7f060007
			public const int common_signin_btn_light_text_focused = 2131099655;
			
			// aapt resource value: 0x7f060005
			public const int common_signin_btn_light_text_pressed = 2131099653;
			
			// aapt resource value: 0x7f060021
			public const int common_signin_btn_text_dark = 2131099681;
			
			// aapt resource value: 0x7f060022
			public const int common_signin_btn_text_light = 2131099682;
			
			// aapt resource value: 0x7f06001b
			public const int grey_color = 2131099675;
			
			// aapt resource value: 0x7f06001a
			public const int hightlight_green = 2131099674;
			
			// aapt resource value: 0x7f06001e
			public const int home_list_item_background = 2131099678;
			
			// aapt resource value: 0x7f060019
			public const int list_divider = 2131099673;
			
			// aapt resource value: 0x7f060020
			public const int section_background = 2131099680;
			
			// aapt resource value: 0x7f060018
			public const int seperation_bar = 2131099672;
			
			// aapt resource value: 0x7f06001d
			public const int title_seperation_bar = 2131099677;
			
			// aapt resource value: 0x7f06001c
			public const int white_color = 2131099676;
			
			static Color()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color()
			{
			}
		}
		
		public class Dimension
		{
			
			// aapt resource value: 0x7f080000
			public const int com_facebook_likeboxcountview_border_radius = 2131230720;
			
			// aapt resource value: 0x7f080001
			public const int com_facebook_likeboxcountview_border_width = 2131230721;
			
			// aapt resource value: 0x7f080002
			public const int com_facebook_likeboxcountview_caret_height = 2131230722;
			
			// aapt resource value: 0x7f080003
			public const int com_facebook_likeboxcountview_caret_width = 2131230723;
			
			// aapt resource value: 0x7f080004
			public const int com_facebook_likeboxcountview_text_padding = 2131230724;
			
			// aapt resource value: 0x7f080005
			public const int com_facebook_likeboxcountview_text_size = 2131230725;
			
			// aapt resource value: 0x7f080006
			public const int com_facebook_likeview_edge_padding = 2131230726;
			
			// aapt resource value: 0x7f080007
			public const int com_facebook_likeview_internal_padding = 2131230727;
			
			// aapt resource value: 0x7f080008
			public const int com_facebook_likeview_text_size = 2131230728;
			
			// aapt resource value: 0x7f080009
			public const int com_facebook_profilepictureview_preset_size_large = 2131230729;
			
			// aapt resource value: 0x7f08000a
			public const int com_facebook_profilepictureview_preset_size_normal = 2131230730;
			
			// aapt resource value: 0x7f08000b
			public const int com_facebook_profilepictureview_preset_size_small = 2131230731;
			
			// aapt resource value: 0x7f08000c
			public const int com_facebook_share_button_compound_drawable_padding = 2131230732;
			
			// aapt resource value: 0x7f08000d
			public const int com_facebook_share_button_padding_bottom = 2131230733;
			
			// aapt resource value: 0x7f08000e
			public const int com_facebook_share_button_padding_left = 2131230734;
			
			// aapt resource value: 0x7f08000f
			public const int com_facebook_share_button_padding_right = 2131230735;
			
			// aapt resource value: 0x7f080010
			public const int com_facebook_share_button_padding_top = 2131230736;
			
			// aapt resource value: 0x7f080011
			public const int com_facebook_share_button_text_size = 2131230737;
			
			// aapt resource value: 0x7f080012
			public const int com_facebook_tooltip_horizontal_padding = 2131230738;
			static Dimension()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension()
			{
			}
		}
		
		public class Drawable
		{
			
			// aapt resource value: 0x7f0200a6
			public const int achievement_bg = 2130837670;
			
			// aapt resource value: 0x7f020000
			public const int actionbar_background = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int add = 2130837505;

			// aapt resource value: 0x7f020002
			public const int apptheme_btn_check_on_disabled_holo_light = 2130837506;

			// aapt resource value: 0x7f020003
			public const int apptheme_btn_radio_off_holo_light = 2130837507;

			// aapt resource value: 0x7f020004
			public const int apptheme_btn_radio_on_holo_light = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int bg = 2130837509;

			// aapt resource value: 0x7f020006
			public const int bg_home = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int clear_but = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int com_facebook_button_background = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int com_facebook_button_icon = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int com_facebook_button_like_background = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int com_facebook_button_like_icon_selected = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int com_facebook_button_login_silver_background = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int com_facebook_button_send_background = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int com_facebook_button_send_icon = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int com_facebook_close = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int com_facebook_profile_picture_blank_portrait = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int com_facebook_profile_picture_blank_square = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int com_facebook_tooltip_black_background = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int com_facebook_tooltip_black_bottomnub = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int com_facebook_tooltip_black_topnub = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int com_facebook_tooltip_black_xout = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int com_facebook_tooltip_blue_background = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int com_facebook_tooltip_blue_bottomnub = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int com_facebook_tooltip_blue_topnub = 2130837528;

			// aapt resource value: 0x7f020019
			public const int com_facebook_tooltip_blue_xout = 2130837529;

			// aapt resource value: 0x7f02001a
			public const int common_full_open_on_phone = 2130837530;

			// aapt resource value: 0x7f02001b
			public const int common_ic_googleplayservices = 2130837531;

			// aapt resource value: 0x7f02001c
			public const int delete_but = 2130837532;

			// aapt resource value: 0x7f02001d
			public const int detail = 2130837533;

			// aapt resource value: 0x7f02001e
			public const int drawer_logo = 2130837534;

			// aapt resource value: 0x7f02001f
			public const int drawer_sageLogo_t = 2130837535;
			
			// aapt resource value: 0x7f0200a7
			public const int EditTextBg = 2130837671;

			// aapt resource value: 0x7f020020
			public const int empty_dots_pin = 2130837536;

			// aapt resource value: 0x7f020021
			public const int flag_ca = 2130837537;

			// aapt resource value: 0x7f020022
			public const int flag_de = 2130837538;

			// aapt resource value: 0x7f020023
			public const int flag_es = 2130837539;

			// aapt resource value: 0x7f020024
			public const int flag_fr = 2130837540;

			// aapt resource value: 0x7f020025
			public const int flag_gb = 2130837541;

			// aapt resource value: 0x7f020026
			public const int flag_us = 2130837542;
			
			// aapt resource value: 0x7f0200a8
			public const int green_btn_circle = 2130837672;

			// aapt resource value: 0x7f020027
			public const int green_dots_pin = 2130837543;

			// aapt resource value: 0x7f020028
			public const int green_rounded_box = 2130837544;

			// aapt resource value: 0x7f020029
			public const int home_belvivanlogo_t = 2130837545;

			// aapt resource value: 0x7f02002a
			public const int ic_action_accept = 2130837546;

			// aapt resource value: 0x7f02002b
			public const int ic_action_call = 2130837547;

			// aapt resource value: 0x7f02002c
			public const int ic_action_chat = 2130837548;

			// aapt resource value: 0x7f02002d
			public const int ic_action_delete = 2130837549;

			// aapt resource value: 0x7f02002e
			public const int ic_action_forward = 2130837550;

			// aapt resource value: 0x7f02002f
			public const int ic_action_new = 2130837551;

			// aapt resource value: 0x7f020030
			public const int ic_action_new_email = 2130837552;

			// aapt resource value: 0x7f020031
			public const int ic_action_overflow = 2130837553;

			// aapt resource value: 0x7f020032
			public const int ic_action_place = 2130837554;

			// aapt resource value: 0x7f020033
			public const int ic_action_search = 2130837555;

			// aapt resource value: 0x7f020034
			public const int ic_actiondim_edit = 2130837556;

			// aapt resource value: 0x7f020035
			public const int ic_drawer = 2130837557;

			// aapt resource value: 0x7f020036
			public const int ic_errorstatus = 2130837558;

			// aapt resource value: 0x7f020037
			public const int ic_hm_addcontact = 2130837559;
			
			// aapt resource value: 0x7f020038
			public const int ic_hm_addinvoice = 2130837560;

			// aapt resource value: 0x7f020039
			public const int ic_hm_allcontact = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public const int ic_hm_allinvoice = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public const int ic_home_up = 2130837563;
			
			// aapt resource value: 0x7f02003c
			public const int ic_successstatus = 2130837564;

			// aapt resource value: 0x7f02003d
			public const int ic_tab_focus = 2130837565;

			// aapt resource value: 0x7f02003e
			public const int ic_tab_unfocus = 2130837566;

			// aapt resource value: 0x7f02003f
			public const int Icon = 2130837567;
			
			// aapt resource value: 0x7f020040
			public const int Icon_57 = 2130837568;

			// aapt resource value: 0x7f020041
			public const int info = 2130837569;

			// aapt resource value: 0x7f020042
			public const int kp_blank = 2130837570;

			// aapt resource value: 0x7f020043
			public const int kp_circle = 2130837571;

			// aapt resource value: 0x7f020044
			public const int kp_circle_p = 2130837572;

			// aapt resource value: 0x7f020045
			public const int kp_delete = 2130837573;

			// aapt resource value: 0x7f020046
			public const int kp_delete_p = 2130837574;

			// aapt resource value: 0x7f020047
			public const int kp_eight = 2130837575;

			// aapt resource value: 0x7f020048
			public const int kp_eight_p = 2130837576;

			// aapt resource value: 0x7f020049
			public const int kp_five = 2130837577;

			// aapt resource value: 0x7f02004a
			public const int kp_five_p = 2130837578;

			// aapt resource value: 0x7f02004b
			public const int kp_forgot = 2130837579;

			// aapt resource value: 0x7f02004c
			public const int kp_forgot_DE = 2130837580;

			// aapt resource value: 0x7f02004d
			public const int kp_forgot_ES = 2130837581;

			// aapt resource value: 0x7f02004e
			public const int kp_forgot_Fr = 2130837582;

			// aapt resource value: 0x7f02004f
			public const int kp_forgot_p = 2130837583;

			// aapt resource value: 0x7f020050
			public const int kp_forgot_p_DE = 2130837584;

			// aapt resource value: 0x7f020051
			public const int kp_forgot_p_ES = 2130837585;

			// aapt resource value: 0x7f020052
			public const int kp_forgot_p_Fr = 2130837586;

			// aapt resource value: 0x7f020053
			public const int kp_four = 2130837587;

			// aapt resource value: 0x7f020054
			public const int kp_four_p = 2130837588;

			// aapt resource value: 0x7f020055
			public const int kp_nine = 2130837589;

			// aapt resource value: 0x7f020056
			public const int kp_nine_p = 2130837590;

			// aapt resource value: 0x7f020057
			public const int kp_one = 2130837591;

			// aapt resource value: 0x7f020058
			public const int kp_one_p = 2130837592;

			// aapt resource value: 0x7f020059
			public const int kp_seven = 2130837593;

			// aapt resource value: 0x7f02005a
			public const int kp_seven_p = 2130837594;

			// aapt resource value: 0x7f02005b
			public const int kp_six = 2130837595;

			// aapt resource value: 0x7f02005c
			public const int kp_six_p = 2130837596;

			// aapt resource value: 0x7f02005d
			public const int kp_three = 2130837597;

			// aapt resource value: 0x7f02005e
			public const int kp_three_p = 2130837598;

			// aapt resource value: 0x7f02005f
			public const int kp_two = 2130837599;

			// aapt resource value: 0x7f020060
			public const int kp_two_p = 2130837600;

			// aapt resource value: 0x7f020061
			public const int kp_zero = 2130837601;

			// aapt resource value: 0x7f020062
			public const int kp_zero_p = 2130837602;
			
			// aapt resource value: 0x7f020063
			public const int listview_divider_line = 2130837603;

			// aapt resource value: 0x7f020064
			public const int messenger_bubble_large_blue = 2130837604;

			// aapt resource value: 0x7f020065
			public const int messenger_bubble_large_white = 2130837605;

			// aapt resource value: 0x7f020066
			public const int messenger_bubble_small_blue = 2130837606;

			// aapt resource value: 0x7f020067
			public const int messenger_bubble_small_white = 2130837607;

			// aapt resource value: 0x7f020068
			public const int messenger_button_blue_bg_round = 2130837608;

			// aapt resource value: 0x7f020069
			public const int messenger_button_blue_bg_selector = 2130837609;

			// aapt resource value: 0x7f02006a
			public const int messenger_button_send_round_shadow = 2130837610;

			// aapt resource value: 0x7f02006b
			public const int messenger_button_white_bg_round = 2130837611;

			// aapt resource value: 0x7f02006c
			public const int messenger_button_white_bg_selector = 2130837612;

			// aapt resource value: 0x7f02006d
			public const int nav = 2130837613;

			// aapt resource value: 0x7f02006e
			public const int navigation_bar = 2130837614;

			// aapt resource value: 0x7f02006f
			public const int pin_blank_normal = 2130837615;

			// aapt resource value: 0x7f020070
			public const int pin_blank_selector = 2130837616;

			// aapt resource value: 0x7f020071
			public const int pin_blank_tap = 2130837617;

			// aapt resource value: 0x7f020072
			public const int pin_delete_normal = 2130837618;

			// aapt resource value: 0x7f020073
			public const int pin_delete_selector = 2130837619;

			// aapt resource value: 0x7f020074
			public const int pin_delete_tap = 2130837620;

			// aapt resource value: 0x7f020075
			public const int pin_eight_normal = 2130837621;

			// aapt resource value: 0x7f020076
			public const int pin_eight_selector = 2130837622;

			// aapt resource value: 0x7f020077
			public const int pin_eight_tap = 2130837623;

			// aapt resource value: 0x7f020078
			public const int pin_five_normal = 2130837624;

			// aapt resource value: 0x7f020079
			public const int pin_five_selector = 2130837625;

			// aapt resource value: 0x7f02007a
			public const int pin_five_tap = 2130837626;

			// aapt resource value: 0x7f02007b
			public const int pin_forgot_selector = 2130837627;

			// aapt resource value: 0x7f02007c
			public const int pin_forgot_selector_de = 2130837628;

			// aapt resource value: 0x7f02007d
			public const int pin_forgot_selector_es = 2130837629;

			// aapt resource value: 0x7f02007e
			public const int pin_forgot_selector_fr = 2130837630;

			// aapt resource value: 0x7f02007f
			public const int pin_four_normal = 2130837631;

			// aapt resource value: 0x7f020080
			public const int pin_four_selector = 2130837632;

			// aapt resource value: 0x7f020081
			public const int pin_four_tap = 2130837633;

			// aapt resource value: 0x7f020082
			public const int pin_ind_empty = 2130837634;

			// aapt resource value: 0x7f020083
			public const int pin_ind_solid = 2130837635;

			// aapt resource value: 0x7f020084
			public const int pin_nine_normal = 2130837636;

			// aapt resource value: 0x7f020085
			public const int pin_nine_selector = 2130837637;

			// aapt resource value: 0x7f020086
			public const int pin_nine_tap = 2130837638;

			// aapt resource value: 0x7f020087
			public const int pin_one_normal = 2130837639;

			// aapt resource value: 0x7f020088
			public const int pin_one_selector = 2130837640;

			// aapt resource value: 0x7f020089
			public const int pin_one_tap = 2130837641;

			// aapt resource value: 0x7f02008a
			public const int pin_sage_logo = 2130837642;

			// aapt resource value: 0x7f02008b
			public const int pin_seven_normal = 2130837643;

			// aapt resource value: 0x7f02008c
			public const int pin_seven_selector = 2130837644;

			// aapt resource value: 0x7f02008d
			public const int pin_seven_tap = 2130837645;

			// aapt resource value: 0x7f02008e
			public const int pin_six_normal = 2130837646;

			// aapt resource value: 0x7f02008f
			public const int pin_six_selector = 2130837647;

			// aapt resource value: 0x7f020090
			public const int pin_six_tap = 2130837648;

			// aapt resource value: 0x7f020091
			public const int pin_three_normal = 2130837649;

			// aapt resource value: 0x7f020092
			public const int pin_three_selector = 2130837650;

			// aapt resource value: 0x7f020093
			public const int pin_three_tap = 2130837651;

			// aapt resource value: 0x7f020094
			public const int pin_two_normal = 2130837652;

			// aapt resource value: 0x7f020095
			public const int pin_two_selector = 2130837653;

			// aapt resource value: 0x7f020096
			public const int pin_two_tap = 2130837654;

			// aapt resource value: 0x7f020097
			public const int pin_zero_normal = 2130837655;

			// aapt resource value: 0x7f020098
			public const int pin_zero_selector = 2130837656;

			// aapt resource value: 0x7f020099
			public const int pin_zero_tap = 2130837657;
			
			// aapt resource value: 0x7f0200a9
			public const int pinButton = 2130837673;
			
			// aapt resource value: 0x7f0200aa
			public const int pinButtonSelected = 2130837674;

			// aapt resource value: 0x7f02009a
			public const int rounded_corner = 2130837658;
			
			// aapt resource value: 0x7f02009b
			public const int roundedbg = 2130837659;
			
			// aapt resource value: 0x7f02009c
			public const int roundedbgdark = 2130837660;
			
			// aapt resource value: 0x7f0200ab
			public const int RoundedRectangleWhite = 2130837675;
			
			// aapt resource value: 0x7f0200ac
			public const int RoundedRectangleWhiteLight = 2130837676;

			// aapt resource value: 0x7f02009d
			public const int belvivan_logo = 2130837661;

			// aapt resource value: 0x7f02009e
			public const int belvivan = 2130837662;

			// aapt resource value: 0x7f02009f
			public const int spinner = 2130837663;

			// aapt resource value: 0x7f0200a0
			public const int status_overdue = 2130837664;
			
			// aapt resource value: 0x7f0200a1
			public const int status_partialy_paid = 2130837665;
			
			// aapt resource value: 0x7f0200a2
			public const int status_unpaid = 2130837666;

			// aapt resource value: 0x7f0200a3
			public const int tab_button_selector = 2130837667;

			// aapt resource value: 0x7f0200a4
			public const int update_app_notify = 2130837668;

			// aapt resource value: 0x7f0200a5
			public const int upgrade_notify = 2130837669;
			
			// aapt resource value: 0x7f0200ad
			public const int UserNameColorWithAlpha = 2130837677;
			
			static Drawable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable()
			{
			}
		}
		
		public class Id
		{
			
			// aapt resource value: 0x7f0a0000
			public const int adjust_height = 2131361792;
			
			// aapt resource value: 0x7f0a0001
			public const int adjust_width = 2131361793;
			
			// aapt resource value: 0x7f0a000f
			public const int automatic = 2131361807;
			
			// aapt resource value: 0x7f0a0009
			public const int bottom = 2131361801;
			
			// aapt resource value: 0x7f0a0006
			public const int box_count = 2131361798;
			
			// aapt resource value: 0x7f0a0007
			public const int button = 2131361799;
			
			// aapt resource value: 0x7f0a000c
			public const int center = 2131361804;
			
			// aapt resource value: 0x7f0a0017
			public const int com_facebook_body_frame = 2131361815;
			
			// aapt resource value: 0x7f0a0019
			public const int com_facebook_button_xout = 2131361817;
			
			// aapt resource value: 0x7f0a0015
			public const int com_facebook_fragment_container = 2131361813;
			
			// aapt resource value: 0x7f0a0016
			public const int com_facebook_login_activity_progress_bar = 2131361814;
			
			// aapt resource value: 0x7f0a001b
			public const int com_facebook_tooltip_bubble_view_bottom_pointer = 2131361819;
			
			// aapt resource value: 0x7f0a001a
			public const int com_facebook_tooltip_bubble_view_text_body = 2131361818;
			
			// aapt resource value: 0x7f0a0018
			public const int com_facebook_tooltip_bubble_view_top_pointer = 2131361816;
			
			// aapt resource value: 0x7f0a0010
			public const int display_always = 2131361808;
			
			// aapt resource value: 0x7f0a000a
			public const int inline = 2131361802;
			
			// aapt resource value: 0x7f0a0012
			public const int large = 2131361810;
			
			// aapt resource value: 0x7f0a000d
			public const int left = 2131361805;
			
			// aapt resource value: 0x7f0a001e
			public const int loadingImage = 2131361822;
			
			// aapt resource value: 0x7f0a001c
			public const int loadingProgressBar = 2131361820;
			
			// aapt resource value: 0x7f0a001f
			public const int loadingProgressWheel = 2131361823;

			// aapt resource value: 0x7f0a0022
			public const int messenger_send_button = 2131361826;

			// aapt resource value: 0x7f0a0020
			public const int myButton = 2131361824;
			
			// aapt resource value: 0x7f0a0011
			public const int never_display = 2131361809;
			
			// aapt resource value: 0x7f0a0002
			public const int none = 2131361794;
			
			// aapt resource value: 0x7f0a0013
			public const int normal = 2131361811;
			
			// aapt resource value: 0x7f0a0003
			public const int open_graph = 2131361795;
			
			// aapt resource value: 0x7f0a0004
			public const int page = 2131361796;
			
			// aapt resource value: 0x7f0a000e
			public const int right = 2131361806;
			
			// aapt resource value: 0x7f0a0014
			public const int small = 2131361812;

			// aapt resource value: 0x7f0a0008
			public const int standard = 2131361800;
			
			// aapt resource value: 0x7f0a001d
			public const int textViewStatus = 2131361821;

			// aapt resource value: 0x7f0a000b
			public const int top = 2131361803;
			
			// aapt resource value: 0x7f0a0005
			public const int unknown = 2131361797;
			
			// aapt resource value: 0x7f0a0021
			public const int webView1 = 2131361825;
			
			static Id()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id()
			{
			}
		}
		
		public class Integer
		{
			
			// aapt resource value: 0x7f070000
			public const int google_play_services_version = 2131165184;
			static Integer()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer()
			{
			}
		}
		
		public class Layout
		{
			
			// aapt resource value: 0x7f030000
			public const int com_facebook_activity_layout = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int com_facebook_login_fragment = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int com_facebook_tooltip_bubble = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int loading = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int loadingimage = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int loadingprogress = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int Main = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int messenger_button_send_blue_large = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int messenger_button_send_blue_round = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int messenger_button_send_blue_small = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int messenger_button_send_white_large = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int messenger_button_send_white_round = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int messenger_button_send_white_small = 2130903052;
			
			static Layout()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout()
			{
			}
		}
		
		public class String
		{
			
			// aapt resource value: 0x7f050038
			public const int ApplicationName = 2131034168;
			
			// aapt resource value: 0x7f050335
			public const int ForgotPasscodeMessage = 2131034933;
			
			// aapt resource value: 0x7f050336
			public const int ForgotPasscodetitle = 2131034934;
			
			// aapt resource value: 0x7f050037
			public const int Hello = 2131034167;
			
			// aapt resource value: 0x7f050337
			public const int Lockedtitle = 2131034935;
			
			// aapt resource value: 0x7f050338
			public const int No = 2131034936;
			
			// aapt resource value: 0x7f050339
			public const int NoConnectionMessage = 2131034937;
			
			// aapt resource value: 0x7f05033a
			public const int NoConnectionTitle = 2131034938;
			
			// aapt resource value: 0x7f05033b
			public const int Ok = 2131034939;
			
			// aapt resource value: 0x7f05003f
			public const int Vernacular_P0_ADD_CONTACT_Andr = 2131034175;
			
			// aapt resource value: 0x7f050040
			public const int Vernacular_P0_ADD_CONTACT_IOS = 2131034176;
			
			// aapt resource value: 0x7f050041
			public const int Vernacular_P0_ADD_CONTACT_Win = 2131034177;
			
			// aapt resource value: 0x7f050042
			public const int Vernacular_P0_ADD_EXPENSE_Andr = 2131034178;
			
			// aapt resource value: 0x7f050043
			public const int Vernacular_P0_ADD_EXPENSE_IOS = 2131034179;
			
			// aapt resource value: 0x7f050047
			public const int Vernacular_P0_ADD_EXPENSE_Win = 2131034183;
			
			// aapt resource value: 0x7f050048
			public const int Vernacular_P0_ADD_INVOICES_Andr = 2131034184;
			
			// aapt resource value: 0x7f050049
			public const int Vernacular_P0_ADD_INVOICES_IOS = 2131034185;
			
			// aapt resource value: 0x7f05004a
			public const int Vernacular_P0_ADD_INVOICES_Win = 2131034186;
			
			// aapt resource value: 0x7f05004c
			public const int Vernacular_P0_ADD_PRODUCT_SERVICE_Andr = 2131034188;
			
			// aapt resource value: 0x7f05004d
			public const int Vernacular_P0_ADD_PRODUCT_SERVICE_IOS = 2131034189;
			
			// aapt resource value: 0x7f05004e
			public const int Vernacular_P0_ADD_PRODUCT_SERVICE_Win = 2131034190;
			
			// aapt resource value: 0x7f05003d
			public const int Vernacular_P0_Account = 2131034173;
			
			// aapt resource value: 0x7f05003e
			public const int Vernacular_P0_ActionSearchIcon = 2131034174;
			
			// aapt resource value: 0x7f05004f
			public const int Vernacular_P0_AddAddress = 2131034191;
			
			// aapt resource value: 0x7f050050
			public const int Vernacular_P0_AddEditLabel = 2131034192;
			
			// aapt resource value: 0x7f050055
			public const int Vernacular_P0_AddIconCircle_Andr = 2131034197;
			
			// aapt resource value: 0x7f050056
			public const int Vernacular_P0_AddIconCircle_IOS = 2131034198;
			
			// aapt resource value: 0x7f050057
			public const int Vernacular_P0_AddIconCircle_Win = 2131034199;
			
			// aapt resource value: 0x7f050052
			public const int Vernacular_P0_AddIcon_Andr = 2131034194;
			
			// aapt resource value: 0x7f050053
			public const int Vernacular_P0_AddIcon_IOS = 2131034195;
			
			// aapt resource value: 0x7f050054
			public const int Vernacular_P0_AddIcon_Win = 2131034196;
			
			// aapt resource value: 0x7f050058
			public const int Vernacular_P0_AddItem = 2131034200;
			
			// aapt resource value: 0x7f050059
			public const int Vernacular_P0_AddItemTitle = 2131034201;
			
			// aapt resource value: 0x7f05005a
			public const int Vernacular_P0_AddNewContactIcon_Andr = 2131034202;
			
			// aapt resource value: 0x7f05005b
			public const int Vernacular_P0_AddNewContactIcon_Win = 2131034203;
			
			// aapt resource value: 0x7f05005c
			public const int Vernacular_P0_AddNewInvoiceIcon_Andr = 2131034204;
			
			// aapt resource value: 0x7f05005d
			public const int Vernacular_P0_AddNewInvoiceIcon_Win = 2131034205;
			
			// aapt resource value: 0x7f05005e
			public const int Vernacular_P0_AddTaxRate = 2131034206;
			
			// aapt resource value: 0x7f050044
			public const int Vernacular_P0_Add_Expense_NewContactIcon_Andr = 2131034180;
			
			// aapt resource value: 0x7f050045
			public const int Vernacular_P0_Add_Expense_NewContactIcon_IOS = 2131034181;
			
			// aapt resource value: 0x7f050046
			public const int Vernacular_P0_Add_Expense_NewContactIcon_Win = 2131034182;
			
			// aapt resource value: 0x7f05004b
			public const int Vernacular_P0_Add_or_create_vendor = 2131034187;
			
			// aapt resource value: 0x7f050061
			public const int Vernacular_P0_AlertCompromisedWarning = 2131034209;
			
			// aapt resource value: 0x7f050062
			public const int Vernacular_P0_AlertMessageCashBook = 2131034210;
			
			// aapt resource value: 0x7f050063
			public const int Vernacular_P0_AlertUnsupportedService = 2131034211;
			
			// aapt resource value: 0x7f05005f
			public const int Vernacular_P0_Alert_Button_Next_Time = 2131034207;
			
			// aapt resource value: 0x7f050060
			public const int Vernacular_P0_Alert_Button_Update_APP = 2131034208;
			
			// aapt resource value: 0x7f050064
			public const int Vernacular_P0_AllContactIcon_Andr = 2131034212;
			
			// aapt resource value: 0x7f050065
			public const int Vernacular_P0_AllContactIcon_IOS = 2131034213;
			
			// aapt resource value: 0x7f050066
			public const int Vernacular_P0_AllContactIcon_Win = 2131034214;
			
			// aapt resource value: 0x7f050067
			public const int Vernacular_P0_AllContactsLabel = 2131034215;
			
			// aapt resource value: 0x7f050068
			public const int Vernacular_P0_AllInvoiceIcon_Andr = 2131034216;
			
			// aapt resource value: 0x7f050069
			public const int Vernacular_P0_AllInvoiceIcon_IOS = 2131034217;
			
			// aapt resource value: 0x7f05006a
			public const int Vernacular_P0_AllInvoiceIcon_Win = 2131034218;
			
			// aapt resource value: 0x7f05006b
			public const int Vernacular_P0_AllInvoicesLabel_Andr = 2131034219;
			
			// aapt resource value: 0x7f05006c
			public const int Vernacular_P0_AllInvoicesLabel_IOS = 2131034220;
			
			// aapt resource value: 0x7f05006d
			public const int Vernacular_P0_AllInvoicesLabel_Win = 2131034221;
			
			// aapt resource value: 0x7f05006e
			public const int Vernacular_P0_AmountLabel = 2131034222;
			
			// aapt resource value: 0x7f05006f
			public const int Vernacular_P0_AttachmentIcon_Andr = 2131034223;
			
			// aapt resource value: 0x7f050070
			public const int Vernacular_P0_AttachmentIcon_IOS = 2131034224;
			
			// aapt resource value: 0x7f050074
			public const int Vernacular_P0_BUSINESS_DETAILS = 2131034228;
			
			// aapt resource value: 0x7f050071
			public const int Vernacular_P0_Back = 2131034225;
			
			// aapt resource value: 0x7f050072
			public const int Vernacular_P0_BackButton_Title = 2131034226;
			
			// aapt resource value: 0x7f050075
			public const int Vernacular_P0_BusinessInfo_AddressLine1_Required = 2131034229;
			
			// aapt resource value: 0x7f050076
			public const int Vernacular_P0_BusinessInfo_AddressLine2_Label = 2131034230;
			
			// aapt resource value: 0x7f050077
			public const int Vernacular_P0_BusinessInfo_City_Required = 2131034231;
			
			// aapt resource value: 0x7f050078
			public const int Vernacular_P0_BusinessInfo_CreateFailure_Msg = 2131034232;
			
			// aapt resource value: 0x7f050079
			public const int Vernacular_P0_BusinessInfo_Postcode_Required = 2131034233;
			
			// aapt resource value: 0x7f05007a
			public const int Vernacular_P0_BusinessInfo_Province_Required = 2131034234;
			
			// aapt resource value: 0x7f05007b
			public const int Vernacular_P0_Call = 2131034235;
			
			// aapt resource value: 0x7f05007c
			public const int Vernacular_P0_CallIcon_Andr = 2131034236;
			
			// aapt resource value: 0x7f05007d
			public const int Vernacular_P0_CallIcon_IOS = 2131034237;
			
			// aapt resource value: 0x7f05007e
			public const int Vernacular_P0_CallIcon_Win = 2131034238;
			
			// aapt resource value: 0x7f05007f
			public const int Vernacular_P0_Cancel = 2131034239;
			
			// aapt resource value: 0x7f05033c
			public const int Vernacular_P0_CancelButton = 2131034940;
			
			// aapt resource value: 0x7f050080
			public const int Vernacular_P0_Carriage = 2131034240;
			
			// aapt resource value: 0x7f050081
			public const int Vernacular_P0_Categories = 2131034241;
			
			// aapt resource value: 0x7f050082
			public const int Vernacular_P0_Category_emptymessage_label = 2131034242;
			
			// aapt resource value: 0x7f050083
			public const int Vernacular_P0_ChangeCountry = 2131034243;
			
			// aapt resource value: 0x7f050084
			public const int Vernacular_P0_ChatIcon_Andr = 2131034244;
			
			// aapt resource value: 0x7f050085
			public const int Vernacular_P0_ChatIcon_IOS = 2131034245;
			
			// aapt resource value: 0x7f050086
			public const int Vernacular_P0_ChatIcon_Win = 2131034246;
			
			// aapt resource value: 0x7f050087
			public const int Vernacular_P0_ChooseCountry = 2131034247;
			
			// aapt resource value: 0x7f050088
			public const int Vernacular_P0_CompanyName = 2131034248;
			
			// aapt resource value: 0x7f050089
			public const int Vernacular_P0_CompanyName_Required = 2131034249;
			
			// aapt resource value: 0x7f0500b8
			public const int Vernacular_P0_ContactDetailsBar_Details = 2131034296;
			
			// aapt resource value: 0x7f0500b9
			public const int Vernacular_P0_ContactDetailsBar_Invoices = 2131034297;
			
			// aapt resource value: 0x7f0500c0
			public const int Vernacular_P0_ContactListBar_Active = 2131034304;
			
			// aapt resource value: 0x7f0500c1
			public const int Vernacular_P0_ContactListBar_All = 2131034305;
			
			// aapt resource value: 0x7f0500bd
			public const int Vernacular_P0_ContactList_AddContact_label = 2131034301;
			
			// aapt resource value: 0x7f0500be
			public const int Vernacular_P0_ContactList_NoActiveContactsSubtitle = 2131034302;
			
			// aapt resource value: 0x7f0500bf
			public const int Vernacular_P0_ContactList_NoActiveContactsTitle = 2131034303;
			
			// aapt resource value: 0x7f0500c2
			public const int Vernacular_P0_ContactNameRequired_Andr = 2131034306;
			
			// aapt resource value: 0x7f0500c3
			public const int Vernacular_P0_ContactNameRequired_IOS = 2131034307;
			
			// aapt resource value: 0x7f0500c4
			public const int Vernacular_P0_ContactNameRequired_Win = 2131034308;
			
			// aapt resource value: 0x7f05008a
			public const int Vernacular_P0_Contact_CreateContactEdit_CompanyName_Placeholder = 2131034250;
			
			// aapt resource value: 0x7f05008b
			public const int Vernacular_P0_Contact_CreateContactEdit_FirstName_Placeholder = 2131034251;
			
			// aapt resource value: 0x7f05008c
			public const int Vernacular_P0_Contact_CreateContactEdit_LastName_Placeholder = 2131034252;
			
			// aapt resource value: 0x7f05008d
			public const int Vernacular_P0_Contact_CreateContactEdit_VatNumber_Placeholder = 2131034253;
			
			// aapt resource value: 0x7f05008e
			public const int Vernacular_P0_Contact_CreateContactFailure_Alert_Message = 2131034254;
			
			// aapt resource value: 0x7f05008f
			public const int Vernacular_P0_Contact_CreateContactValidationSave_Alert_Message = 2131034255;
			
			// aapt resource value: 0x7f050090
			public const int Vernacular_P0_Contact_CreateEdit_Address_Via_Type = 2131034256;
			
			// aapt resource value: 0x7f050091
			public const int Vernacular_P0_Contact_CreateEdit_AddressesTab_Label = 2131034257;
			
			// aapt resource value: 0x7f050092
			public const int Vernacular_P0_Contact_CreateEdit_CashCriteria_Label = 2131034258;
			
			// aapt resource value: 0x7f050093
			public const int Vernacular_P0_Contact_CreateEdit_Control_Information_Label = 2131034259;
			
			// aapt resource value: 0x7f050094
			public const int Vernacular_P0_Contact_CreateEdit_DetailsTab_Label = 2131034260;
			
			// aapt resource value: 0x7f050095
			public const int Vernacular_P0_Contact_CreateEdit_Door_Placeholder = 2131034261;
			
			// aapt resource value: 0x7f050096
			public const int Vernacular_P0_Contact_CreateEdit_EligibleTax_Label = 2131034262;
			
			// aapt resource value: 0x7f050097
			public const int Vernacular_P0_Contact_CreateEdit_EquivalenceSurcharge_Label = 2131034263;
			
			// aapt resource value: 0x7f050098
			public const int Vernacular_P0_Contact_CreateEdit_Floor_Placeholder = 2131034264;
			
			// aapt resource value: 0x7f050099
			public const int Vernacular_P0_Contact_CreateEdit_MainAddress_Invoice_Validation_Save_Alert_Message = 2131034265;
			
			// aapt resource value: 0x7f05009a
			public const int Vernacular_P0_Contact_CreateEdit_MainAddress_Label_Required_Andr = 2131034266;
			
			// aapt resource value: 0x7f05009b
			public const int Vernacular_P0_Contact_CreateEdit_MainAddress_Label_Required_IOS = 2131034267;
			
			// aapt resource value: 0x7f05009c
			public const int Vernacular_P0_Contact_CreateEdit_MainAddress_Label_Required_Win = 2131034268;
			
			// aapt resource value: 0x7f05009d
			public const int Vernacular_P0_Contact_CreateEdit_NotEligibleTax_Label = 2131034269;
			
			// aapt resource value: 0x7f05033d
			public const int Vernacular_P0_Contact_CreateEdit_Offline_Header = 2131034941;
			
			// aapt resource value: 0x7f05033e
			public const int Vernacular_P0_Contact_CreateEdit_Offline_Message = 2131034942;
			
			// aapt resource value: 0x7f05009e
			public const int Vernacular_P0_Contact_CreateEdit_Page_Title = 2131034270;
			
			// aapt resource value: 0x7f05009f
			public const int Vernacular_P0_Contact_CreateEdit_Postcode_Placeholder = 2131034271;
			
			// aapt resource value: 0x7f0500a0
			public const int Vernacular_P0_Contact_CreateEdit_Postcode_Required = 2131034272;
			
			// aapt resource value: 0x7f0500a1
			public const int Vernacular_P0_Contact_CreateEdit_Province_Placeholder = 2131034273;
			
			// aapt resource value: 0x7f0500a2
			public const int Vernacular_P0_Contact_CreateEdit_Staircase_Placeholder = 2131034274;

			// aapt resource value: 0x7f0500a4
			public const int Vernacular_P0_Contact_CreateEdit_Street1_Required = 2131034276;
			
			// aapt resource value: 0x7f0500a5
			public const int Vernacular_P0_Contact_CreateEdit_StreetName_Placeholder = 2131034277;
			
			// aapt resource value: 0x7f0500a3
			public const int Vernacular_P0_Contact_CreateEdit_Street_Number_Placeholder = 2131034275;
			
			// aapt resource value: 0x7f0500a6
			public const int Vernacular_P0_Contact_CreateEdit_TaxType_Label = 2131034278;
			
			// aapt resource value: 0x7f0500a7
			public const int Vernacular_P0_Contact_CreateEdit_Towncity_Required = 2131034279;

			// aapt resource value: 0x7f0500a8
			public const int Vernacular_P0_Contact_Customer = 2131034280;
			
			// aapt resource value: 0x7f0500aa
			public const int Vernacular_P0_Contact_DeleteContactConfirmationDelete_Alert_Message = 2131034282;
			
			// aapt resource value: 0x7f0500ab
			public const int Vernacular_P0_Contact_DeleteContactConfirmationTitle_Alert_Message = 2131034283;
			
			// aapt resource value: 0x7f0500a9
			public const int Vernacular_P0_Contact_DeleteContactConfirmation_Alert_Message = 2131034281;
			
			// aapt resource value: 0x7f0500ad
			public const int Vernacular_P0_Contact_DeleteContactFailureTitle_Alert_Message = 2131034285;
			
			// aapt resource value: 0x7f0500ac
			public const int Vernacular_P0_Contact_DeleteContactFailure_Alert_Message = 2131034284;
			
			// aapt resource value: 0x7f0500ae
			public const int Vernacular_P0_Contact_DeliveryAddress_As_Main = 2131034286;
			
			// aapt resource value: 0x7f0500af
			public const int Vernacular_P0_Contact_DeliveryAddress_Differ_As_Main = 2131034287;
			
			// aapt resource value: 0x7f0500b0
			public const int Vernacular_P0_Contact_Details = 2131034288;
			
			// aapt resource value: 0x7f0500b1
			public const int Vernacular_P0_Contact_Details_Financial_Info_Label = 2131034289;
			
			// aapt resource value: 0x7f0500b2
			public const int Vernacular_P0_Contact_Email = 2131034290;
			
			// aapt resource value: 0x7f05033f
			public const int Vernacular_P0_Contact_Missing_Fields = 2131034943;

			// aapt resource value: 0x7f0500b3
			public const int Vernacular_P0_Contact_NoTax = 2131034291;
			
			// aapt resource value: 0x7f0500b4
			public const int Vernacular_P0_Contact_NotesLabel_Win = 2131034292;
			
			// aapt resource value: 0x7f0500b5
			public const int Vernacular_P0_Contact_UpdateContactFailure_Alert_Message = 2131034293;
			
			// aapt resource value: 0x7f0500b7
			public const int Vernacular_P0_Contact_WithSurchargeUpdate_AlertMessage = 2131034295;
			
			// aapt resource value: 0x7f0500b6
			public const int Vernacular_P0_Contact_WithoutSurchargeUpdate_AlertMessage = 2131034294;
			
			// aapt resource value: 0x7f0500c5
			public const int Vernacular_P0_ContactsTitle = 2131034309;
			
			// aapt resource value: 0x7f050340
			public const int Vernacular_P0_Contacts_CreateEdit_Country_Mandatory_Missing = 2131034944;
			
			// aapt resource value: 0x7f050341
			public const int Vernacular_P0_Contacts_CreateEdit_Country_Mandatory_Missing_Header = 2131034945;
			
			// aapt resource value: 0x7f0500c7
			public const int Vernacular_P0_Corrective_Invoice_Prefix = 2131034311;
			
			// aapt resource value: 0x7f0500c8
			public const int Vernacular_P0_CostPriceLabel = 2131034312;
			
			// aapt resource value: 0x7f0500c9
			public const int Vernacular_P0_Country = 2131034313;
			
			// aapt resource value: 0x7f0500ca
			public const int Vernacular_P0_CountryFlag = 2131034314;
			
			// aapt resource value: 0x7f0500cc
			public const int Vernacular_P0_Create = 2131034316;
			
			// aapt resource value: 0x7f0500cd
			public const int Vernacular_P0_CreateExpense = 2131034317;
			
			// aapt resource value: 0x7f0500ce
			public const int Vernacular_P0_CreateProduct = 2131034318;
			
			// aapt resource value: 0x7f0500cf
			public const int Vernacular_P0_CreateProductFailed = 2131034319;
			
			// aapt resource value: 0x7f0500d0
			public const int Vernacular_P0_CreateService = 2131034320;
			
			// aapt resource value: 0x7f0500d1
			public const int Vernacular_P0_CreateServiceFailed = 2131034321;
			
			// aapt resource value: 0x7f0500d3
			public const int Vernacular_P0_Customer = 2131034323;
			
			// aapt resource value: 0x7f050342
			public const int Vernacular_P0_DELETE = 2131034946;
			
			// aapt resource value: 0x7f0500dd
			public const int Vernacular_P0_DashboardTitle = 2131034333;
			
			// aapt resource value: 0x7f0500d4
			public const int Vernacular_P0_Dashboard_AllPaid_Invoice_SubTitle = 2131034324;
			
			// aapt resource value: 0x7f0500d5
			public const int Vernacular_P0_Dashboard_AllPaid_Invoice_Title = 2131034325;
			
			// aapt resource value: 0x7f0500d6
			public const int Vernacular_P0_Dashboard_Create_New_Label = 2131034326;
			
			// aapt resource value: 0x7f0500d7
			public const int Vernacular_P0_Dashboard_EmptyList_Invoice_SubTitle = 2131034327;
			
			// aapt resource value: 0x7f0500d8
			public const int Vernacular_P0_Dashboard_EmptyList_Invoice_Title = 2131034328;
			
			// aapt resource value: 0x7f0500d9
			public const int Vernacular_P0_Dashboard_Greeting = 2131034329;
			
			// aapt resource value: 0x7f0500da
			public const int Vernacular_P0_Dashboard_Invoice_Multiple = 2131034330;
			
			// aapt resource value: 0x7f0500db
			public const int Vernacular_P0_Dashboard_Invoice_Singular = 2131034331;
			
			// aapt resource value: 0x7f0500dc
			public const int Vernacular_P0_Dashboard_Outstanding_Invoices_Label = 2131034332;
			
			// aapt resource value: 0x7f0500de
			public const int Vernacular_P0_DataError = 2131034334;
			
			// aapt resource value: 0x7f0500df
			public const int Vernacular_P0_DataLoadError = 2131034335;
			
			// aapt resource value: 0x7f0500e0
			public const int Vernacular_P0_DataSaveError = 2131034336;

			// aapt resource value: 0x7f0500e1
			public const int Vernacular_P0_DateRange_Error_AlertMessage = 2131034337;

			// aapt resource value: 0x7f0500e2
			public const int Vernacular_P0_Days = 2131034338;
			
			// aapt resource value: 0x7f0500e3
			public const int Vernacular_P0_DaysToPay = 2131034339;
			
			// aapt resource value: 0x7f050343
			public const int Vernacular_P0_DefaultExceptionMessage = 2131034947;
			
			// aapt resource value: 0x7f0500ea
			public const int Vernacular_P0_DeleteConfirmation_Alert_Message = 2131034346;
			
			// aapt resource value: 0x7f0500f0
			public const int Vernacular_P0_DeleteExpense = 2131034352;
			
			// aapt resource value: 0x7f0500f1
			public const int Vernacular_P0_DeleteExpenseButton = 2131034353;
			
			// aapt resource value: 0x7f0500f2
			public const int Vernacular_P0_DeleteItemButton = 2131034354;
			
			// aapt resource value: 0x7f0500f3
			public const int Vernacular_P0_DeleteProduct = 2131034355;
			
			// aapt resource value: 0x7f0500f4
			public const int Vernacular_P0_DeleteService = 2131034356;
			
			// aapt resource value: 0x7f0500e5
			public const int Vernacular_P0_Delete_Contact_Button = 2131034341;
			
			// aapt resource value: 0x7f0500e6
			public const int Vernacular_P0_Delete_Expense_Button = 2131034342;
			
			// aapt resource value: 0x7f050344
			public const int Vernacular_P0_Delete_Or_Restore_Contact_Button = 2131034948;
			
			// aapt resource value: 0x7f0500e7
			public const int Vernacular_P0_Delete_Product_Button = 2131034343;
			
			// aapt resource value: 0x7f0500e8
			public const int Vernacular_P0_Delete_SalesInvoice_Button = 2131034344;
			
			// aapt resource value: 0x7f0500e9
			public const int Vernacular_P0_Delete_Service_Button = 2131034345;
			
			// aapt resource value: 0x7f050345
			public const int Vernacular_P0_Deleted_Contact_Detele_Message = 2131034949;
			
			// aapt resource value: 0x7f0500eb
			public const int Vernacular_P0_Deleted_Contact_Message = 2131034347;
			
			// aapt resource value: 0x7f050346
			public const int Vernacular_P0_Deleted_Contact_Message_Title = 2131034950;
			
			// aapt resource value: 0x7f0500ec
			public const int Vernacular_P0_Deleted_Expense_Message = 2131034348;
			
			// aapt resource value: 0x7f0500ed
			public const int Vernacular_P0_Deleted_Product_Message = 2131034349;
			
			// aapt resource value: 0x7f0500ee
			public const int Vernacular_P0_Deleted_SalesInvoice_Message = 2131034350;
			
			// aapt resource value: 0x7f0500ef
			public const int Vernacular_P0_Deleted_Service_Message = 2131034351;
			
			// aapt resource value: 0x7f050347
			public const int Vernacular_P0_Deleted_Supplier_Detele_Message = 2131034951;
			
			// aapt resource value: 0x7f0500f8
			public const int Vernacular_P0_Detail_Expense_ContactIcon_Andr = 2131034360;
			
			// aapt resource value: 0x7f0500f9
			public const int Vernacular_P0_Detail_Expense_ContactIcon_IOS = 2131034361;
			
			// aapt resource value: 0x7f0500fa
			public const int Vernacular_P0_Detail_Expense_ContactIcon_Win = 2131034362;
			
			// aapt resource value: 0x7f0500fb
			public const int Vernacular_P0_Details = 2131034363;
			
			// aapt resource value: 0x7f0500fc
			public const int Vernacular_P0_DiscountAmount_Label = 2131034364;
			
			// aapt resource value: 0x7f0500fd
			public const int Vernacular_P0_Download = 2131034365;
			
			// aapt resource value: 0x7f0500fe
			public const int Vernacular_P0_DrawerLogo_Andr = 2131034366;
			
			// aapt resource value: 0x7f0500ff
			public const int Vernacular_P0_DrawerLogo_IOS = 2131034367;
			
			// aapt resource value: 0x7f050100
			public const int Vernacular_P0_DueDateLabel = 2131034368;
			
			// aapt resource value: 0x7f050101
			public const int Vernacular_P0_DueToday = 2131034369;
			
			// aapt resource value: 0x7f050102
			public const int Vernacular_P0_EditContactLabel = 2131034370;
			
			// aapt resource value: 0x7f050103
			public const int Vernacular_P0_EditExpense = 2131034371;
			
			// aapt resource value: 0x7f050104
			public const int Vernacular_P0_EditIcon_Andr = 2131034372;
			
			// aapt resource value: 0x7f050105
			public const int Vernacular_P0_EditIcon_IOS = 2131034373;
			
			// aapt resource value: 0x7f050106
			public const int Vernacular_P0_EditIcon_Win = 2131034374;
			
			// aapt resource value: 0x7f050107
			public const int Vernacular_P0_EditLabel = 2131034375;
			
			// aapt resource value: 0x7f050108
			public const int Vernacular_P0_EditProduct_Andr = 2131034376;
			
			// aapt resource value: 0x7f050109
			public const int Vernacular_P0_EditProduct_Win = 2131034377;
			
			// aapt resource value: 0x7f05010a
			public const int Vernacular_P0_EditProfile = 2131034378;
			
			// aapt resource value: 0x7f05010b
			public const int Vernacular_P0_EditService_Andr = 2131034379;
			
			// aapt resource value: 0x7f05010c
			public const int Vernacular_P0_EditService_IOS = 2131034380;
			
			// aapt resource value: 0x7f05010d
			public const int Vernacular_P0_EditService_Win = 2131034381;
			
			// aapt resource value: 0x7f05010e
			public const int Vernacular_P0_Email = 2131034382;
			
			// aapt resource value: 0x7f050114
			public const int Vernacular_P0_EmailIcon_Andr = 2131034388;
			
			// aapt resource value: 0x7f050115
			public const int Vernacular_P0_EmailIcon_IOS = 2131034389;
			
			// aapt resource value: 0x7f050116
			public const int Vernacular_P0_EmailIcon_Win = 2131034390;
			
			// aapt resource value: 0x7f050333
			public const int Vernacular_P0_Email_FooterLogo = 2131034931;
			
			// aapt resource value: 0x7f05010f
			public const int Vernacular_P0_Email_FooterMessage2 = 2131034383;
			
			// aapt resource value: 0x7f050110
			public const int Vernacular_P0_Email_MessageBody = 2131034384;
			
			// aapt resource value: 0x7f050111
			public const int Vernacular_P0_Email_Setup_Message = 2131034385;
			
			// aapt resource value: 0x7f050112
			public const int Vernacular_P0_Email_Setup_Title = 2131034386;
			
			// aapt resource value: 0x7f050113
			public const int Vernacular_P0_Email_Subject_Line = 2131034387;
			
			// aapt resource value: 0x7f050117
			public const int Vernacular_P0_EmptyList_Contact_Add_New = 2131034391;
			
			// aapt resource value: 0x7f050118
			public const int Vernacular_P0_EmptyList_Contact_Subtitle = 2131034392;
			
			// aapt resource value: 0x7f050119
			public const int Vernacular_P0_EmptyList_Contact_Title = 2131034393;
			
			// aapt resource value: 0x7f05011a
			public const int Vernacular_P0_EmptyList_Expense_Subtitle = 2131034394;
			
			// aapt resource value: 0x7f05011b
			public const int Vernacular_P0_EmptyList_Expense_Title = 2131034395;
			
			// aapt resource value: 0x7f05011c
			public const int Vernacular_P0_EmptyList_Invoice_Add_New = 2131034396;
			
			// aapt resource value: 0x7f05011d
			public const int Vernacular_P0_EmptyList_Invoice_Subtitle = 2131034397;
			
			// aapt resource value: 0x7f05011e
			public const int Vernacular_P0_EmptyList_Invoice_Title = 2131034398;
			
			// aapt resource value: 0x7f05011f
			public const int Vernacular_P0_EmptyList_Product_Add_New = 2131034399;
			
			// aapt resource value: 0x7f050120
			public const int Vernacular_P0_EmptyList_Product_Subtitle = 2131034400;
			
			// aapt resource value: 0x7f050121
			public const int Vernacular_P0_EmptyList_Product_Title = 2131034401;
			
			// aapt resource value: 0x7f050122
			public const int Vernacular_P0_EmptyList_Service_Add_New = 2131034402;
			
			// aapt resource value: 0x7f050123
			public const int Vernacular_P0_EmptyList_Service_Subtitle = 2131034403;
			
			// aapt resource value: 0x7f050124
			public const int Vernacular_P0_EmptyList_Service_Title = 2131034404;
			
			// aapt resource value: 0x7f050125
			public const int Vernacular_P0_EmptyList_TaxProfile_Subtitle = 2131034405;
			
			// aapt resource value: 0x7f050126
			public const int Vernacular_P0_EmptyList_TaxProfile_Title = 2131034406;
			
			// aapt resource value: 0x7f050128
			public const int Vernacular_P0_Error = 2131034408;
			
			// aapt resource value: 0x7f050132
			public const int Vernacular_P0_ExpenseCreateEdit_DeductionPercent_Label = 2131034418;
			
			// aapt resource value: 0x7f050133
			public const int Vernacular_P0_ExpenseCreateEdit_Optional_Reference_Placeholder = 2131034419;
			
			// aapt resource value: 0x7f050134
			public const int Vernacular_P0_ExpenseDeleteFailure = 2131034420;
			
			// aapt resource value: 0x7f050348
			public const int Vernacular_P0_ExpenseDeleted_Message = 2131034952;
			
			// aapt resource value: 0x7f050135
			public const int Vernacular_P0_ExpenseDetail_IRPFAmount_Label = 2131034421;
			
			// aapt resource value: 0x7f050136
			public const int Vernacular_P0_ExpenseDetail_PercentDeduction_Label = 2131034422;
			
			// aapt resource value: 0x7f050129
			public const int Vernacular_P0_Expense_Contact_Delete_AlertMsg = 2131034409;
			
			// aapt resource value: 0x7f05012a
			public const int Vernacular_P0_Expense_CreateEdit_BusinessVATAlertMessage = 2131034410;
			
			// aapt resource value: 0x7f05012b
			public const int Vernacular_P0_Expense_CreateEdit_Description_Prompt = 2131034411;
			
			// aapt resource value: 0x7f05012c
			public const int Vernacular_P0_Expense_CreateEdit_SetUpFinancialInfoAlertMessage = 2131034412;
			
			// aapt resource value: 0x7f05012d
			public const int Vernacular_P0_Expense_Description_Label = 2131034413;
			
			// aapt resource value: 0x7f05012e
			public const int Vernacular_P0_Expense_IncludedLabel = 2131034414;
			
			// aapt resource value: 0x7f05012f
			public const int Vernacular_P0_Expense_MultiItemExpenseText = 2131034415;
			
			// aapt resource value: 0x7f050130
			public const int Vernacular_P0_Expense_NetAmountLabel = 2131034416;
			
			// aapt resource value: 0x7f050131
			public const int Vernacular_P0_Expense_NoOfItemsLabel = 2131034417;
			
			// aapt resource value: 0x7f050137
			public const int Vernacular_P0_Expenses = 2131034423;
			
			// aapt resource value: 0x7f050141
			public const int Vernacular_P0_ExpensesCreateFailure = 2131034433;
			
			// aapt resource value: 0x7f050142
			public const int Vernacular_P0_ExpensesList_Deduction_Label = 2131034434;
			
			// aapt resource value: 0x7f050143
			public const int Vernacular_P0_ExpensesList_Irpf_Label = 2131034435;
			
			// aapt resource value: 0x7f050144
			public const int Vernacular_P0_ExpensesTitle = 2131034436;
			
			// aapt resource value: 0x7f050145
			public const int Vernacular_P0_ExpensesUpdateFailure = 2131034437;
			
			// aapt resource value: 0x7f05013a
			public const int Vernacular_P0_Expenses_CreateEdit_CreateNewContact_Contact = 2131034426;
			
			// aapt resource value: 0x7f05013b
			public const int Vernacular_P0_Expenses_CreateEdit_CreateNewContact_Supplier = 2131034427;
			
			// aapt resource value: 0x7f05013d
			public const int Vernacular_P0_Expenses_DeleteConfirmationTitle_Alert_Message = 2131034429;
			
			// aapt resource value: 0x7f05013c
			public const int Vernacular_P0_Expenses_DeleteConfirmation_Alert_Message = 2131034428;
			
			// aapt resource value: 0x7f05013e
			public const int Vernacular_P0_Expenses_DeleteFailureTitle_Alert_Message = 2131034430;
			
			// aapt resource value: 0x7f05013f
			public const int Vernacular_P0_Expenses_Detail_SalesTax_Label = 2131034431;
			
			// aapt resource value: 0x7f050140
			public const int Vernacular_P0_Expenses_Detail_TotalPayment_Label = 2131034432;
			
			// aapt resource value: 0x7f05015d
			public const int Vernacular_P0_FilterArrowDownImage_Andr = 2131034461;
			
			// aapt resource value: 0x7f05015e
			public const int Vernacular_P0_FilterArrowDownImage_IOS = 2131034462;
			
			// aapt resource value: 0x7f05015f
			public const int Vernacular_P0_FilterArrowDownImage_Win = 2131034463;
			
			// aapt resource value: 0x7f050160
			public const int Vernacular_P0_FilterArrowUpImage_Andr = 2131034464;
			
			// aapt resource value: 0x7f050161
			public const int Vernacular_P0_FilterArrowUpImage_IOS = 2131034465;
			
			// aapt resource value: 0x7f050147
			public const int Vernacular_P0_Filter_CheckIcon_Andr = 2131034439;
			
			// aapt resource value: 0x7f050148
			public const int Vernacular_P0_Filter_CheckIcon_IOS = 2131034440;
			
			// aapt resource value: 0x7f050149
			public const int Vernacular_P0_Filter_CheckIcon_Win = 2131034441;
			
			// aapt resource value: 0x7f05014a
			public const int Vernacular_P0_Filter_DateRange_DateFromLabel = 2131034442;
			
			// aapt resource value: 0x7f05014b
			public const int Vernacular_P0_Filter_DateRange_DateToLabel = 2131034443;
			
			// aapt resource value: 0x7f05014c
			public const int Vernacular_P0_Filter_DateRange_Title_Andr = 2131034444;
			
			// aapt resource value: 0x7f05014d
			public const int Vernacular_P0_Filter_DateRange_Title_IOS = 2131034445;
			
			// aapt resource value: 0x7f05014e
			public const int Vernacular_P0_Filter_DateRange_Title_Win = 2131034446;
			
			// aapt resource value: 0x7f05014f
			public const int Vernacular_P0_Filter_Expences_Option_DateRange = 2131034447;
			
			// aapt resource value: 0x7f050156
			public const int Vernacular_P0_Filter_InvoiceTypeHeader_Title_Andr = 2131034454;
			
			// aapt resource value: 0x7f050157
			public const int Vernacular_P0_Filter_InvoiceTypeHeader_Title_IOS = 2131034455;
			
			// aapt resource value: 0x7f050150
			public const int Vernacular_P0_Filter_Invoices_Option_AllType = 2131034448;
			
			// aapt resource value: 0x7f050151
			public const int Vernacular_P0_Filter_Invoices_Option_CorrectiveInvoice = 2131034449;
			
			// aapt resource value: 0x7f050152
			public const int Vernacular_P0_Filter_Invoices_Option_DateRange = 2131034450;
			
			// aapt resource value: 0x7f050153
			public const int Vernacular_P0_Filter_Invoices_Option_Outstanding = 2131034451;
			
			// aapt resource value: 0x7f050154
			public const int Vernacular_P0_Filter_Invoices_Option_Paid = 2131034452;
			
			// aapt resource value: 0x7f050155
			public const int Vernacular_P0_Filter_Invoices_Option_SalesInvoice = 2131034453;
			
			// aapt resource value: 0x7f050158
			public const int Vernacular_P0_Filter_Option_All = 2131034456;
			
			// aapt resource value: 0x7f050159
			public const int Vernacular_P0_Filter_ProductService_Option_Product = 2131034457;
			
			// aapt resource value: 0x7f05015a
			public const int Vernacular_P0_Filter_ProductService_Option_Service = 2131034458;
			
			// aapt resource value: 0x7f05015b
			public const int Vernacular_P0_Filter_StatusHeader_Title_Andr = 2131034459;
			
			// aapt resource value: 0x7f05015c
			public const int Vernacular_P0_Filter_StatusHeader_Title_IOS = 2131034460;
			
			// aapt resource value: 0x7f050163
			public const int Vernacular_P0_FinancialSettingUpdateFailure_Alert_Message = 2131034467;
			
			// aapt resource value: 0x7f050162
			public const int Vernacular_P0_Financial_Placeholder = 2131034466;
			
			// aapt resource value: 0x7f050164
			public const int Vernacular_P0_Forgot_Passcode_Button = 2131034468;
			
			// aapt resource value: 0x7f050165
			public const int Vernacular_P0_Forgot_Passcode_Button_Tapped = 2131034469;
			
			// aapt resource value: 0x7f050166
			public const int Vernacular_P0_FrequencyTitle = 2131034470;
			
			// aapt resource value: 0x7f050349
			public const int Vernacular_P0_Generic_InternalErrorDeleting_Message = 2131034953;
			
			// aapt resource value: 0x7f050167
			public const int Vernacular_P0_HomePageBackground_Andr = 2131034471;
			
			// aapt resource value: 0x7f050168
			public const int Vernacular_P0_HomePageBackground_IOS = 2131034472;
			
			// aapt resource value: 0x7f050169
			public const int Vernacular_P0_HomePageBackground_Win = 2131034473;
			
			// aapt resource value: 0x7f05016a
			public const int Vernacular_P0_HomeTitle = 2131034474;
			
			// aapt resource value: 0x7f050197
			public const int Vernacular_P0_IRPFPercent_Label = 2131034519;
			
			// aapt resource value: 0x7f05016c
			public const int Vernacular_P0_Income_Tax_percentage = 2131034476;
			
			// aapt resource value: 0x7f05016d
			public const int Vernacular_P0_InfoIcon_Andr = 2131034477;
			
			// aapt resource value: 0x7f05016e
			public const int Vernacular_P0_InfoIcon_IOS = 2131034478;
			
			// aapt resource value: 0x7f05016f
			public const int Vernacular_P0_InfoIcon_Win = 2131034479;
			
			// aapt resource value: 0x7f050172
			public const int Vernacular_P0_InvoiceDateLabel = 2131034482;
			
			// aapt resource value: 0x7f050173
			public const int Vernacular_P0_InvoiceDetails = 2131034483;
			
			// aapt resource value: 0x7f050174
			public const int Vernacular_P0_InvoiceDetails_Amount_Header_Andr = 2131034484;
			
			// aapt resource value: 0x7f050175
			public const int Vernacular_P0_InvoiceDetails_Amount_Header_IOS = 2131034485;
			
			// aapt resource value: 0x7f050176
			public const int Vernacular_P0_InvoiceDetails_Amount_Header_Win = 2131034486;
			
			// aapt resource value: 0x7f050177
			public const int Vernacular_P0_InvoiceDetails_Button_Label = 2131034487;
			
			// aapt resource value: 0x7f050178
			public const int Vernacular_P0_InvoiceDetails_CorrectReason_Label = 2131034488;
			
			// aapt resource value: 0x7f050179
			public const int Vernacular_P0_InvoiceDetails_EquivalenceSurcharge_Label = 2131034489;
			
			// aapt resource value: 0x7f05017a
			public const int Vernacular_P0_InvoiceDetails_IRPFAmount_Label = 2131034490;
			
			// aapt resource value: 0x7f05017b
			public const int Vernacular_P0_InvoiceDetails_Item_Header_Andr = 2131034491;
			
			// aapt resource value: 0x7f05017c
			public const int Vernacular_P0_InvoiceDetails_Item_Header_IOS = 2131034492;
			
			// aapt resource value: 0x7f05017d
			public const int Vernacular_P0_InvoiceDetails_Item_Header_Win = 2131034493;
			
			// aapt resource value: 0x7f05017e
			public const int Vernacular_P0_InvoiceDetails_NetAmount_NonVatUser_Label = 2131034494;
			
			// aapt resource value: 0x7f05017f
			public const int Vernacular_P0_InvoiceDetails_NetAmount_Vat_User_Label = 2131034495;
			
			// aapt resource value: 0x7f050180
			public const int Vernacular_P0_InvoiceDetails_Notes_Label_Win = 2131034496;
			
			// aapt resource value: 0x7f050181
			public const int Vernacular_P0_InvoiceDetails_SubTotal_Label = 2131034497;
			
			// aapt resource value: 0x7f050182
			public const int Vernacular_P0_InvoiceDetails_TermsCondition_Label_Andr = 2131034498;
			
			// aapt resource value: 0x7f050183
			public const int Vernacular_P0_InvoiceDetails_TermsCondition_Label_IOS = 2131034499;
			
			// aapt resource value: 0x7f050184
			public const int Vernacular_P0_InvoiceDetails_TermsCondition_Label_Win = 2131034500;
			
			// aapt resource value: 0x7f050185
			public const int Vernacular_P0_InvoiceDetails_Total_Label = 2131034501;
			
			// aapt resource value: 0x7f050186
			public const int Vernacular_P0_InvoiceDetails_VATTAX_Label = 2131034502;
			
			// aapt resource value: 0x7f050187
			public const int Vernacular_P0_InvoiceHasBeenDeleted = 2131034503;
			
			// aapt resource value: 0x7f050188
			public const int Vernacular_P0_InvoiceListFilter_Caption = 2131034504;
			
			// aapt resource value: 0x7f050196
			public const int Vernacular_P0_InvoicePayment_RecordPaymentFailure_Alert_Message = 2131034518;
			
			// aapt resource value: 0x7f050189
			public const int Vernacular_P0_InvoicePayment_RecordPayment_Button_Off_Andr = 2131034505;
			
			// aapt resource value: 0x7f05018a
			public const int Vernacular_P0_InvoicePayment_RecordPayment_Button_Off_IOS = 2131034506;
			
			// aapt resource value: 0x7f05018b
			public const int Vernacular_P0_InvoicePayment_RecordPayment_Button_Off_Win = 2131034507;
			
			// aapt resource value: 0x7f05018c
			public const int Vernacular_P0_InvoicePayment_RecordPayment_Button_On_Andr = 2131034508;
			
			// aapt resource value: 0x7f05018d
			public const int Vernacular_P0_InvoicePayment_RecordPayment_Button_On_IOS = 2131034509;
			
			// aapt resource value: 0x7f05018e
			public const int Vernacular_P0_InvoicePayment_RecordPayment_Button_On_Win = 2131034510;
			
			// aapt resource value: 0x7f05018f
			public const int Vernacular_P0_InvoicePayment_RecordPayment_Label_Outstanding = 2131034511;
			
			// aapt resource value: 0x7f050190
			public const int Vernacular_P0_InvoicePayment_RecordPayment_PartialPayment = 2131034512;
			
			// aapt resource value: 0x7f050191
			public const int Vernacular_P0_InvoicePayment_RecordPayment_PaymentGreaterOutstanding_Alert = 2131034513;
			
			// aapt resource value: 0x7f050192
			public const int Vernacular_P0_InvoicePayment_RecordPayment_PlaceHolder_Message_Andr = 2131034514;
			
			// aapt resource value: 0x7f050193
			public const int Vernacular_P0_InvoicePayment_RecordPayment_PlaceHolder_Message_IOS = 2131034515;
			
			// aapt resource value: 0x7f050194
			public const int Vernacular_P0_InvoicePayment_RecordPayment_PlaceHolder_Message_Win = 2131034516;
			
			// aapt resource value: 0x7f050195
			public const int Vernacular_P0_InvoicePayment_RecordPayment_Title_Message = 2131034517;
			
			// aapt resource value: 0x7f050170
			public const int Vernacular_P0_Invoice_Presets = 2131034480;
			
			// aapt resource value: 0x7f050171
			public const int Vernacular_P0_Invoice_Update_Message = 2131034481;
			
			// aapt resource value: 0x7f050198
			public const int Vernacular_P0_ItemAdd_SelectVATRate_Placeholder = 2131034520;
			
			// aapt resource value: 0x7f050199
			public const int Vernacular_P0_ItemDescriptionRequired = 2131034521;
			
			// aapt resource value: 0x7f05019a
			public const int Vernacular_P0_ItemLabel = 2131034522;
			
			// aapt resource value: 0x7f05019b
			public const int Vernacular_P0_ItemRequired = 2131034523;
			
			// aapt resource value: 0x7f05019c
			public const int Vernacular_P0_ItemTypeTitle = 2131034524;
			
			// aapt resource value: 0x7f05019d
			public const int Vernacular_P0_Jailbreak_Detection_Message = 2131034525;
			
			// aapt resource value: 0x7f05019e
			public const int Vernacular_P0_LedgerAccount = 2131034526;
			
			// aapt resource value: 0x7f05019f
			public const int Vernacular_P0_LineItemUpdateFailure_Alert_Message = 2131034527;
			
			// aapt resource value: 0x7f0501a0
			public const int Vernacular_P0_ListFilter_Save = 2131034528;
			
			// aapt resource value: 0x7f0501a1
			public const int Vernacular_P0_LoggedIn = 2131034529;
			
			// aapt resource value: 0x7f0501c5
			public const int Vernacular_P0_MapIcon_Andr = 2131034565;
			
			// aapt resource value: 0x7f0501c6
			public const int Vernacular_P0_MapIcon_IOS = 2131034566;
			
			// aapt resource value: 0x7f0501c7
			public const int Vernacular_P0_MapIcon_Win = 2131034567;
			
			// aapt resource value: 0x7f0501c9
			public const int Vernacular_P0_MenuPageIcon_Andr = 2131034569;
			
			// aapt resource value: 0x7f0501ca
			public const int Vernacular_P0_MenuPageIcon_IOS = 2131034570;
			
			// aapt resource value: 0x7f0501cb
			public const int Vernacular_P0_MenuTitle = 2131034571;

			// aapt resource value: 0x7f0501c8
			public const int Vernacular_P0_Menu_SignOut_Prompt_Message = 2131034568;
			
			// aapt resource value: 0x7f0501cc
			public const int Vernacular_P0_MissingTaxRate = 2131034572;
			
			// aapt resource value: 0x7f0501cd
			public const int Vernacular_P0_Mobile = 2131034573;
			
			// aapt resource value: 0x7f0501dd
			public const int Vernacular_P0_NO_RESULT = 2131034589;
			
			// aapt resource value: 0x7f0501cf
			public const int Vernacular_P0_NameRequired = 2131034575;
			
			// aapt resource value: 0x7f0501d0
			public const int Vernacular_P0_NavigationTitleIcon_Andr = 2131034576;
			
			// aapt resource value: 0x7f0501d1
			public const int Vernacular_P0_NavigationTitleIcon_IOS = 2131034577;
			
			// aapt resource value: 0x7f0501d2
			public const int Vernacular_P0_NavigationTitleIcon_Win = 2131034578;
			
			// aapt resource value: 0x7f0501d3
			public const int Vernacular_P0_NetAmountLabel = 2131034579;
			
			// aapt resource value: 0x7f0501d4
			public const int Vernacular_P0_NetAmountPrompt = 2131034580;
			
			// aapt resource value: 0x7f0501d5
			public const int Vernacular_P0_NewContactLabel = 2131034581;
			
			// aapt resource value: 0x7f0501d6
			public const int Vernacular_P0_NewExpenseLabel = 2131034582;
			
			// aapt resource value: 0x7f0501d7
			public const int Vernacular_P0_NewInvoiceLabel = 2131034583;
			
			// aapt resource value: 0x7f0501d8
			public const int Vernacular_P0_NewProductLabel = 2131034584;

			// aapt resource value: 0x7f0501d9
			public const int Vernacular_P0_NewServiceLabel = 2131034585;
			
			// aapt resource value: 0x7f0501da
			public const int Vernacular_P0_Next_Corrective_Number = 2131034586;
			
			// aapt resource value: 0x7f0501db
			public const int Vernacular_P0_Next_Sales_Invoice_Number = 2131034587;

			// aapt resource value: 0x7f0501dc
			public const int Vernacular_P0_No = 2131034588;
			
			// aapt resource value: 0x7f0501e0
			public const int Vernacular_P0_NoConnectionMessage = 2131034592;
			
			// aapt resource value: 0x7f0501e1
			public const int Vernacular_P0_NoConnectionTitle = 2131034593;
			
			// aapt resource value: 0x7f0501e2
			public const int Vernacular_P0_NoNotesAdded = 2131034594;
			
			// aapt resource value: 0x7f0501e4
			public const int Vernacular_P0_NoTermsAdded = 2131034596;

			// aapt resource value: 0x7f0501ed
			public const int Vernacular_P0_NoVat = 2131034605;
			
			// aapt resource value: 0x7f0501de
			public const int Vernacular_P0_Nochangehasbeenmadetothispage44cannotsave46 = 2131034590;
			
			// aapt resource value: 0x7f0501e3
			public const int Vernacular_P0_NotAuthenticated = 2131034595;
			
			// aapt resource value: 0x7f0501eb
			public const int Vernacular_P0_NotImplemented = 2131034603;
			
			// aapt resource value: 0x7f0501ec
			public const int Vernacular_P0_NotRegistered = 2131034604;
			
			// aapt resource value: 0x7f0501e5
			public const int Vernacular_P0_Notes = 2131034597;
			
			// aapt resource value: 0x7f0501e6
			public const int Vernacular_P0_NotesLabel = 2131034598;
			
			// aapt resource value: 0x7f0501e7
			public const int Vernacular_P0_NotesLabel_Andr = 2131034599;
			
			// aapt resource value: 0x7f0501e8
			public const int Vernacular_P0_NotesLabel_IOS = 2131034600;
			
			// aapt resource value: 0x7f0501e9
			public const int Vernacular_P0_NotesLabel_Win = 2131034601;
			
			// aapt resource value: 0x7f0501ea
			public const int Vernacular_P0_NotesOptionalLabel = 2131034602;
			
			// aapt resource value: 0x7f0501ee
			public const int Vernacular_P0_OKButton = 2131034606;
			
			// aapt resource value: 0x7f05034a
			public const int Vernacular_P0_OperationCouldNotBeCompletedKey = 2131034954;
			
			// aapt resource value: 0x7f0501ef
			public const int Vernacular_P0_OptionalPlaceHolder = 2131034607;
			
			// aapt resource value: 0x7f0501f0
			public const int Vernacular_P0_OverdueHeader_Andr = 2131034608;

			// aapt resource value: 0x7f0501f1
			public const int Vernacular_P0_OverdueHeader_IOS = 2131034609;
			
			// aapt resource value: 0x7f0501f2
			public const int Vernacular_P0_OverdueHeader_Win = 2131034610;
			
			// aapt resource value: 0x7f050208
			public const int Vernacular_P0_PDF_Download_Error = 2131034632;
			
			// aapt resource value: 0x7f05020a
			public const int Vernacular_P0_PERSONAL_DETAILS = 2131034634;
			
			// aapt resource value: 0x7f0501f4
			public const int Vernacular_P0_Passcode = 2131034612;
			
			// aapt resource value: 0x7f0501f5
			public const int Vernacular_P0_Passcode_Forgot_Passcode_Label = 2131034613;

			// aapt resource value: 0x7f0501f6
			public const int Vernacular_P0_Passcode_Forgot_Passcode_Prompt_Message = 2131034614;
			
			// aapt resource value: 0x7f0501f7
			public const int Vernacular_P0_Passcode_Locked_Passcode_Title = 2131034615;
			
			// aapt resource value: 0x7f050205
			public const int Vernacular_P0_Passcode_ReEnter_Passcode_Label = 2131034629;
			
			// aapt resource value: 0x7f050209
			public const int Vernacular_P0_PeriodFilter_Caption = 2131034633;
			
			// aapt resource value: 0x7f05020b
			public const int Vernacular_P0_PersonalDetails = 2131034635;

			// aapt resource value: 0x7f05020c
			public const int Vernacular_P0_Phone = 2131034636;
			
			// aapt resource value: 0x7f05020d
			public const int Vernacular_P0_PinButtonTapped = 2131034637;

			// aapt resource value: 0x7f05020e
			public const int Vernacular_P0_PinClearButtonTapped = 2131034638;
			
			// aapt resource value: 0x7f05020f
			public const int Vernacular_P0_PinDeleteButtonTapped = 2131034639;
			
			// aapt resource value: 0x7f050210
			public const int Vernacular_P0_PlaceIcon_Andr = 2131034640;
			
			// aapt resource value: 0x7f050211
			public const int Vernacular_P0_PlaceIcon_IOS = 2131034641;
			
			// aapt resource value: 0x7f050212
			public const int Vernacular_P0_PlaceIcon_Win = 2131034642;
			
			// aapt resource value: 0x7f050213
			public const int Vernacular_P0_PleaseSelectPlaceholder = 2131034643;
			
			// aapt resource value: 0x7f050215
			public const int Vernacular_P0_PriceIncludesVat = 2131034645;
			
			// aapt resource value: 0x7f050216
			public const int Vernacular_P0_PriceLabel = 2131034646;
			
			// aapt resource value: 0x7f050217
			public const int Vernacular_P0_PriceRateLabel = 2131034647;
			
			// aapt resource value: 0x7f050218
			public const int Vernacular_P0_Product = 2131034648;
			
			// aapt resource value: 0x7f05021a
			public const int Vernacular_P0_ProductAndService_Product_title = 2131034650;
			
			// aapt resource value: 0x7f05021b
			public const int Vernacular_P0_ProductAndService_Service_title = 2131034651;
			
			// aapt resource value: 0x7f05021c
			public const int Vernacular_P0_ProductDetails = 2131034652;

			// aapt resource value: 0x7f05022c
			public const int Vernacular_P0_ProductServiceCreateFailure_Andr = 2131034668;
			
			// aapt resource value: 0x7f05022d
			public const int Vernacular_P0_ProductServiceCreateFailure_IOS = 2131034669;
			
			// aapt resource value: 0x7f05022e
			public const int Vernacular_P0_ProductServiceCreateFailure_Win = 2131034670;
			
			// aapt resource value: 0x7f05022f
			public const int Vernacular_P0_ProductServiceDeleteFailure_Andr = 2131034671;
			
			// aapt resource value: 0x7f050230
			public const int Vernacular_P0_ProductServiceDeleteFailure_IOS = 2131034672;
			
			// aapt resource value: 0x7f050231
			public const int Vernacular_P0_ProductServiceDeleteFailure_Win = 2131034673;
			
			// aapt resource value: 0x7f050232
			public const int Vernacular_P0_ProductServiceUpdateFailure_Andr = 2131034674;
			
			// aapt resource value: 0x7f050233
			public const int Vernacular_P0_ProductServiceUpdateFailure_IOS = 2131034675;
			
			// aapt resource value: 0x7f050234
			public const int Vernacular_P0_ProductServiceUpdateFailure_Win = 2131034676;
			
			// aapt resource value: 0x7f05021e
			public const int Vernacular_P0_ProductService_AddProductService_label = 2131034654;
			
			// aapt resource value: 0x7f05021f
			public const int Vernacular_P0_ProductService_CreateEdit_SetUpFinancialInfoAlertMessage = 2131034655;
			
			// aapt resource value: 0x7f050220
			public const int Vernacular_P0_ProductService_Details_VatLable = 2131034656;
			
			// aapt resource value: 0x7f050221
			public const int Vernacular_P0_ProductService_ProductNumber_Label = 2131034657;
			
			// aapt resource value: 0x7f050222
			public const int Vernacular_P0_ProductService_ProductPurchasePrice_Label = 2131034658;
			
			// aapt resource value: 0x7f050223
			public const int Vernacular_P0_ProductService_ServiceNumber_Label = 2131034659;
			
			// aapt resource value: 0x7f050224
			public const int Vernacular_P0_ProductService_ToolBar_FilterLabel = 2131034660;
			
			// aapt resource value: 0x7f050225
			public const int Vernacular_P0_ProductService_VatIncluded = 2131034661;
			
			// aapt resource value: 0x7f050226
			public const int Vernacular_P0_ProductService_VatIncluded_Andr = 2131034662;
			
			// aapt resource value: 0x7f050227
			public const int Vernacular_P0_ProductService_VatIncluded_IOS = 2131034663;
			
			// aapt resource value: 0x7f050228
			public const int Vernacular_P0_ProductService_VatIncluded_Win = 2131034664;
			
			// aapt resource value: 0x7f050229
			public const int Vernacular_P0_ProductService_VatNotIncluded_Andr = 2131034665;
			
			// aapt resource value: 0x7f05022a
			public const int Vernacular_P0_ProductService_VatNotIncluded_IOS = 2131034666;
			
			// aapt resource value: 0x7f05022b
			public const int Vernacular_P0_ProductService_VatNotIncluded_Win = 2131034667;
			
			// aapt resource value: 0x7f050219
			public const int Vernacular_P0_Product_DeleteFailureTitle_Alert_Message = 2131034649;
			
			// aapt resource value: 0x7f05021d
			public const int Vernacular_P0_ProductsAndServicesTitle = 2131034653;
			
			// aapt resource value: 0x7f050235
			public const int Vernacular_P0_ProductsServicesTitle = 2131034677;
			
			// aapt resource value: 0x7f050236
			public const int Vernacular_P0_ProfileTitle = 2131034678;
			
			// aapt resource value: 0x7f050237
			public const int Vernacular_P0_QuanityLabel = 2131034679;
			
			// aapt resource value: 0x7f050238
			public const int Vernacular_P0_RateIncludesVat = 2131034680;
			
			// aapt resource value: 0x7f050239
			public const int Vernacular_P0_RateLabel = 2131034681;
			
			// aapt resource value: 0x7f05023a
			public const int Vernacular_P0_RecordPayment_Check_Label = 2131034682;
			
			// aapt resource value: 0x7f05023b
			public const int Vernacular_P0_RecordPayment_Delete_Prompt = 2131034683;
			
			// aapt resource value: 0x7f05023c
			public const int Vernacular_P0_RecordPayment_Delete_Title = 2131034684;
			
			// aapt resource value: 0x7f05023d
			public const int Vernacular_P0_RecordPayment_PAYMENT_AMOUNT = 2131034685;
			
			// aapt resource value: 0x7f05023e
			public const int Vernacular_P0_RecordPayment_ReferenceCheckNumber_Label = 2131034686;
			
			// aapt resource value: 0x7f050240
			public const int Vernacular_P0_Refresh = 2131034688;
			
			// aapt resource value: 0x7f050334
			public const int Vernacular_P0_Required = 2131034932;

			// aapt resource value: 0x7f050242
			public const int Vernacular_P0_RequiredLabel = 2131034690;

			// aapt resource value: 0x7f050243
			public const int Vernacular_P0_RequiredPlaceholder = 2131034691;
			
			// aapt resource value: 0x7f050241
			public const int Vernacular_P0_Required_Multiple_Field_Error_Title = 2131034689;
			
			// aapt resource value: 0x7f050244
			public const int Vernacular_P0_Restore_Contact_Button = 2131034692;
			
			// aapt resource value: 0x7f050245
			public const int Vernacular_P0_Restore_Expense_Button = 2131034693;
			
			// aapt resource value: 0x7f050246
			public const int Vernacular_P0_Restore_Product_Button = 2131034694;
			
			// aapt resource value: 0x7f050247
			public const int Vernacular_P0_Restore_SalesInvoice_Button = 2131034695;
			
			// aapt resource value: 0x7f050248
			public const int Vernacular_P0_Restore_Service_Button = 2131034696;

			// aapt resource value: 0x7f050249
			public const int Vernacular_P0_RoundAddFillButton = 2131034697;
			
			// aapt resource value: 0x7f05024b
			public const int Vernacular_P0_BelviVanLogoHome_Andr = 2131034699;
			
			// aapt resource value: 0x7f05024c
			public const int Vernacular_P0_BelviVanLogoHome_IOS = 2131034700;
			
			// aapt resource value: 0x7f05028c
			public const int Vernacular_P0_SalesInvoiceAddNewContactIcon_Andr = 2131034764;
			
			// aapt resource value: 0x7f05028d
			public const int Vernacular_P0_SalesInvoiceAddNewContactIcon_IOS = 2131034765;
			
			// aapt resource value: 0x7f05028e
			public const int Vernacular_P0_SalesInvoiceAddNewContactIcon_Win = 2131034766;
			
			// aapt resource value: 0x7f05028f
			public const int Vernacular_P0_SalesInvoiceCreateEdit_EditItem = 2131034767;
			
			// aapt resource value: 0x7f050290
			public const int Vernacular_P0_SalesInvoiceCreateEdit_InvoiceItemTitle = 2131034768;
			
			// aapt resource value: 0x7f050291
			public const int Vernacular_P0_SalesInvoiceCreateEdit_OverFlowIcon = 2131034769;
			
			// aapt resource value: 0x7f050293
			public const int Vernacular_P0_SalesInvoiceUpdateFailure_Alert_Message = 2131034771;
			
			// aapt resource value: 0x7f05024e
			public const int Vernacular_P0_SalesInvoice_AddInvoice_label = 2131034702;
			
			// aapt resource value: 0x7f05024f
			public const int Vernacular_P0_SalesInvoice_AddItem_DiscountAmount_Label = 2131034703;
			
			// aapt resource value: 0x7f050250
			public const int Vernacular_P0_SalesInvoice_AddItem_PercentOff_Label = 2131034704;
			
			// aapt resource value: 0x7f050251
			public const int Vernacular_P0_SalesInvoice_AddItem_TaxAmount_Label = 2131034705;

			// aapt resource value: 0x7f050252
			public const int Vernacular_P0_SalesInvoice_BookingAccount_Label = 2131034706;
			
			// aapt resource value: 0x7f050253
			public const int Vernacular_P0_SalesInvoice_Carriage_VatLable = 2131034707;
			
			// aapt resource value: 0x7f050254
			public const int Vernacular_P0_SalesInvoice_Contact_Delete_AlertMsg = 2131034708;
			
			// aapt resource value: 0x7f050255
			public const int Vernacular_P0_SalesInvoice_CreateEdit_AddItem_NoVat = 2131034709;
			
			// aapt resource value: 0x7f050256
			public const int Vernacular_P0_SalesInvoice_CreateEdit_AddressAlertMessage = 2131034710;
			
			// aapt resource value: 0x7f050257
			public const int Vernacular_P0_SalesInvoice_CreateEdit_AddressAlertTitle = 2131034711;
			
			// aapt resource value: 0x7f050258
			public const int Vernacular_P0_SalesInvoice_CreateEdit_AmountExVat = 2131034712;
			
			// aapt resource value: 0x7f050259
			public const int Vernacular_P0_SalesInvoice_CreateEdit_BusinessVATAlertMessage = 2131034713;
			
			// aapt resource value: 0x7f05025a
			public const int Vernacular_P0_SalesInvoice_CreateEdit_CorrectionReason_Label = 2131034714;
			
			// aapt resource value: 0x7f05025b
			public const int Vernacular_P0_SalesInvoice_CreateEdit_CorrectiveInvoice_AlertMsg = 2131034715;
			
			// aapt resource value: 0x7f05025c
			public const int Vernacular_P0_SalesInvoice_CreateEdit_CorrectiveInvoice_Label = 2131034716;
			
			// aapt resource value: 0x7f05025d
			public const int Vernacular_P0_SalesInvoice_CreateEdit_CorrectiveReason_Label = 2131034717;
			
			// aapt resource value: 0x7f05025e
			public const int Vernacular_P0_SalesInvoice_CreateEdit_CreateNewContact = 2131034718;
			
			// aapt resource value: 0x7f05025f
			public const int Vernacular_P0_SalesInvoice_CreateEdit_CreateNewItem = 2131034719;
			
			// aapt resource value: 0x7f05034b
			public const int Vernacular_P0_SalesInvoice_CreateEdit_CustomerEmptyHeader = 2131034955;
			
			// aapt resource value: 0x7f05034c
			public const int Vernacular_P0_SalesInvoice_CreateEdit_CustomerError_Text = 2131034956;
			
			// aapt resource value: 0x7f050260
			public const int Vernacular_P0_SalesInvoice_CreateEdit_DueDateAlertMessage = 2131034720;
			
			// aapt resource value: 0x7f05034d
			public const int Vernacular_P0_SalesInvoice_CreateEdit_DuplicateInvoiceNumberError_Text = 2131034957;
			
			// aapt resource value: 0x7f05034e
			public const int Vernacular_P0_SalesInvoice_CreateEdit_EmptyHeader = 2131034958;
			
			// aapt resource value: 0x7f05034f
			public const int Vernacular_P0_SalesInvoice_CreateEdit_InvoiceDateError_Text = 2131034959;
			
			// aapt resource value: 0x7f050350
			public const int Vernacular_P0_SalesInvoice_CreateEdit_InvoiceNumberEmptyHeader = 2131034960;
			
			// aapt resource value: 0x7f050261
			public const int Vernacular_P0_SalesInvoice_CreateEdit_InvoiceType_Label = 2131034721;
			
			// aapt resource value: 0x7f050262
			public const int Vernacular_P0_SalesInvoice_CreateEdit_ItemName = 2131034722;
			
			// aapt resource value: 0x7f050263
			public const int Vernacular_P0_SalesInvoice_CreateEdit_NegativeTotal_AlertMsg = 2131034723;
			
			// aapt resource value: 0x7f050264
			public const int Vernacular_P0_SalesInvoice_CreateEdit_SetUpFinancialInfoAlertMessage = 2131034724;
			
			// aapt resource value: 0x7f050266
			public const int Vernacular_P0_SalesInvoice_CreateEdit_TaxAlertMessage = 2131034726;
			
			// aapt resource value: 0x7f050265
			public const int Vernacular_P0_SalesInvoice_CreateEdit_Taxable = 2131034725;
			
			// aapt resource value: 0x7f050267
			public const int Vernacular_P0_SalesInvoice_CreateEdit_VatItemAlertMessage = 2131034727;
			
			// aapt resource value: 0x7f050268
			public const int Vernacular_P0_SalesInvoice_CreateFailure = 2131034728;
			
			// aapt resource value: 0x7f050269
			public const int Vernacular_P0_SalesInvoice_Detail_ItemDiscount_Label = 2131034729;
			
			// aapt resource value: 0x7f05026a
			public const int Vernacular_P0_SalesInvoice_Detail_Label = 2131034730;
			
			// aapt resource value: 0x7f05026b
			public const int Vernacular_P0_SalesInvoice_EditInvoice_label = 2131034731;
			
			// aapt resource value: 0x7f05026c
			public const int Vernacular_P0_SalesInvoice_Filter_Outstanding_Message = 2131034732;
			
			// aapt resource value: 0x7f05026d
			public const int Vernacular_P0_SalesInvoice_Filter_Overdue_Message = 2131034733;
			
			// aapt resource value: 0x7f05026e
			public const int Vernacular_P0_SalesInvoice_Filter_Paid_Message = 2131034734;
			
			// aapt resource value: 0x7f05026f
			public const int Vernacular_P0_SalesInvoice_Filter_Title = 2131034735;
			
			// aapt resource value: 0x7f050270
			public const int Vernacular_P0_SalesInvoice_InvoiceNumber_Label = 2131034736;
			
			// aapt resource value: 0x7f050271
			public const int Vernacular_P0_SalesInvoice_ItemNumber_Label = 2131034737;
			
			// aapt resource value: 0x7f050272
			public const int Vernacular_P0_SalesInvoice_PartiallyPaid = 2131034738;
			
			// aapt resource value: 0x7f050274
			public const int Vernacular_P0_SalesInvoice_PaymentApplied_AlertBody = 2131034740;
			
			// aapt resource value: 0x7f050275
			public const int Vernacular_P0_SalesInvoice_PaymentApplied_AlertTitle = 2131034741;
			
			// aapt resource value: 0x7f050273
			public const int Vernacular_P0_SalesInvoice_Payment_Label = 2131034739;
			
			// aapt resource value: 0x7f050276
			public const int Vernacular_P0_SalesInvoice_SendInvoice_label = 2131034742;
			
			// aapt resource value: 0x7f050277
			public const int Vernacular_P0_SalesInvoice_Status_Overdue = 2131034743;

			// aapt resource value: 0x7f050278
			public const int Vernacular_P0_SalesInvoice_Status_Overdue_Andr = 2131034744;
			
			// aapt resource value: 0x7f050279
			public const int Vernacular_P0_SalesInvoice_Status_Overdue_IOS = 2131034745;
			
			// aapt resource value: 0x7f05027a
			public const int Vernacular_P0_SalesInvoice_Status_Overdue_Win = 2131034746;
			
			// aapt resource value: 0x7f05027b
			public const int Vernacular_P0_SalesInvoice_Status_Paid = 2131034747;
			
			// aapt resource value: 0x7f05027c
			public const int Vernacular_P0_SalesInvoice_Status_Paid_Andr = 2131034748;
			
			// aapt resource value: 0x7f05027d
			public const int Vernacular_P0_SalesInvoice_Status_Paid_IOS = 2131034749;
			
			// aapt resource value: 0x7f05027e
			public const int Vernacular_P0_SalesInvoice_Status_Paid_Win = 2131034750;
			
			// aapt resource value: 0x7f05027f
			public const int Vernacular_P0_SalesInvoice_Status_PartPaid = 2131034751;
			
			// aapt resource value: 0x7f050280
			public const int Vernacular_P0_SalesInvoice_Status_PartPaid_Andr = 2131034752;

			// aapt resource value: 0x7f050281
			public const int Vernacular_P0_SalesInvoice_Status_PartPaid_IOS = 2131034753;

			// aapt resource value: 0x7f050282
			public const int Vernacular_P0_SalesInvoice_Status_PartPaid_Win = 2131034754;
			
			// aapt resource value: 0x7f050283
			public const int Vernacular_P0_SalesInvoice_Status_Unpaid = 2131034755;
			
			// aapt resource value: 0x7f050284
			public const int Vernacular_P0_SalesInvoice_Status_Unpaid_Andr = 2131034756;
			
			// aapt resource value: 0x7f050285
			public const int Vernacular_P0_SalesInvoice_Status_Unpaid_IOS = 2131034757;
			
			// aapt resource value: 0x7f050286
			public const int Vernacular_P0_SalesInvoice_Status_Unpaid_Win = 2131034758;
			
			// aapt resource value: 0x7f050287
			public const int Vernacular_P0_SalesInvoice_SurchargeChangeMessage_Title = 2131034759;
			
			// aapt resource value: 0x7f050289
			public const int Vernacular_P0_SalesInvoice_SurchargeChangeMessage_WithSurcharge = 2131034761;
			
			// aapt resource value: 0x7f050288
			public const int Vernacular_P0_SalesInvoice_SurchargeChangeMessage_WithoutSurcharge = 2131034760;
			
			// aapt resource value: 0x7f05028b
			public const int Vernacular_P0_SalesInvoice_WithSurchargeChangeMessage_AlertMessage = 2131034763;
			
			// aapt resource value: 0x7f05028a
			public const int Vernacular_P0_SalesInvoice_WithoutSurchargeChangeMessage_AlertMessage = 2131034762;
			
			// aapt resource value: 0x7f050292
			public const int Vernacular_P0_SalesInvoicesTitle = 2131034770;
			
			// aapt resource value: 0x7f050351
			public const int Vernacular_P0_Sales_Invoice_Create_Errror_Description = 2131034961;
			
			// aapt resource value: 0x7f05024d
			public const int Vernacular_P0_Sales_Invoice_Prefix = 2131034701;
			
			// aapt resource value: 0x7f050294
			public const int Vernacular_P0_Save = 2131034772;
			
			// aapt resource value: 0x7f050352
			public const int Vernacular_P0_SaveAndSendLabel = 2131034962;
			
			// aapt resource value: 0x7f050295
			public const int Vernacular_P0_SaveLabel = 2131034773;
			
			// aapt resource value: 0x7f050296
			public const int Vernacular_P0_SaveLabel_Andr = 2131034774;
			
			// aapt resource value: 0x7f050297
			public const int Vernacular_P0_SaveLabel_IOS = 2131034775;
			
			// aapt resource value: 0x7f050298
			public const int Vernacular_P0_SaveLabel_Win = 2131034776;
			
			// aapt resource value: 0x7f050299
			public const int Vernacular_P0_SaveProductFailed = 2131034777;
			
			// aapt resource value: 0x7f05029a
			public const int Vernacular_P0_SaveServiceFailed = 2131034778;
			
			// aapt resource value: 0x7f05029b
			public const int Vernacular_P0_Search = 2131034779;
			
			// aapt resource value: 0x7f05029c
			public const int Vernacular_P0_ServerNotReachableMessage = 2131034780;
			
			// aapt resource value: 0x7f05029d
			public const int Vernacular_P0_ServerNotReachableTitle = 2131034781;
			
			// aapt resource value: 0x7f05029e
			public const int Vernacular_P0_Service = 2131034782;
			
			// aapt resource value: 0x7f0502a0
			public const int Vernacular_P0_ServiceDetails = 2131034784;
			
			// aapt resource value: 0x7f0502a1
			public const int Vernacular_P0_ServiceType_Annually = 2131034785;
			
			// aapt resource value: 0x7f0502a2
			public const int Vernacular_P0_ServiceType_Daily = 2131034786;
			
			// aapt resource value: 0x7f0502a3
			public const int Vernacular_P0_ServiceType_FixedRate = 2131034787;
			
			// aapt resource value: 0x7f0502a4
			public const int Vernacular_P0_ServiceType_Hourly = 2131034788;
			
			// aapt resource value: 0x7f0502a5
			public const int Vernacular_P0_ServiceType_Monthly = 2131034789;
			
			// aapt resource value: 0x7f0502a6
			public const int Vernacular_P0_ServiceType_Quarterly = 2131034790;
			
			// aapt resource value: 0x7f0502a7
			public const int Vernacular_P0_ServiceType_Weekly = 2131034791;
			
			// aapt resource value: 0x7f05029f
			public const int Vernacular_P0_Service_DeleteFailureTitle_Alert_Message = 2131034783;
			
			// aapt resource value: 0x7f0502a8
			public const int Vernacular_P0_Setting_Address_Via_Type = 2131034792;
			
			// aapt resource value: 0x7f0502a9
			public const int Vernacular_P0_Setting_Door_Placeholder = 2131034793;
			
			// aapt resource value: 0x7f0502aa
			public const int Vernacular_P0_Setting_Floor_Placeholder = 2131034794;

			// aapt resource value: 0x7f0502ab
			public const int Vernacular_P0_Setting_Staircase_Placeholder = 2131034795;
			
			// aapt resource value: 0x7f0502ad
			public const int Vernacular_P0_Setting_StreetName_Placeholder = 2131034797;
			
			// aapt resource value: 0x7f0502ac
			public const int Vernacular_P0_Setting_Street_Number_Placeholder = 2131034796;
			
			// aapt resource value: 0x7f0502ae
			public const int Vernacular_P0_Settings_BusinessInfo_BusinessAddress_label = 2131034798;
			
			// aapt resource value: 0x7f0502b0
			public const int Vernacular_P0_Settings_BusinessInfo_Required_CompanyName_Placeholder = 2131034800;

			// aapt resource value: 0x7f0502b1
			public const int Vernacular_P0_Settings_BusinessInfo_Required_PostCode_Placeholder = 2131034801;
			
			// aapt resource value: 0x7f0502b2
			public const int Vernacular_P0_Settings_BusinessInfo_Required_Province_Placeholder = 2131034802;
			
			// aapt resource value: 0x7f0502b3
			public const int Vernacular_P0_Settings_BusinessInfo_Required_TownCity_Placeholder = 2131034803;
			
			// aapt resource value: 0x7f0502af
			public const int Vernacular_P0_Settings_BusinessInfo_label = 2131034799;
			
			// aapt resource value: 0x7f0502b4
			public const int Vernacular_P0_Settings_CombinedTaxRate_Title = 2131034804;
			
			// aapt resource value: 0x7f0502b5
			public const int Vernacular_P0_Settings_FinancialCreateEdit_Charts_Of_Accounts = 2131034805;
			
			// aapt resource value: 0x7f0502b6
			public const int Vernacular_P0_Settings_FinancialCreateEdit_TAX_Number = 2131034806;

			// aapt resource value: 0x7f0502b8
			public const int Vernacular_P0_Settings_FinancialInfo_LimitedCompany_Label = 2131034808;
			
			// aapt resource value: 0x7f0502b9
			public const int Vernacular_P0_Settings_FinancialInfo_Message = 2131034809;
			
			// aapt resource value: 0x7f0502ba
			public const int Vernacular_P0_Settings_FinancialInfo_SubmissionFrequency_Label = 2131034810;
			
			// aapt resource value: 0x7f0502bb
			public const int Vernacular_P0_Settings_FinancialInfo_Tax_Office = 2131034811;
			
			// aapt resource value: 0x7f0502bc
			public const int Vernacular_P0_Settings_FinancialInfo_Tax_Type = 2131034812;
			
			// aapt resource value: 0x7f0502bd
			public const int Vernacular_P0_Settings_FinancialInfo_VAT_Register = 2131034813;
			
			// aapt resource value: 0x7f0502be
			public const int Vernacular_P0_Settings_FinancialInfo_VatRegistered_Label = 2131034814;
			
			// aapt resource value: 0x7f0502bf
			public const int Vernacular_P0_Settings_FinancialInfo_VatScheme_Label = 2131034815;
			
			// aapt resource value: 0x7f0502b7
			public const int Vernacular_P0_Settings_FinancialInfo_label = 2131034807;
			
			// aapt resource value: 0x7f0502c0
			public const int Vernacular_P0_Settings_FinancialSettings_label = 2131034816;

			// aapt resource value: 0x7f0502c2
			public const int Vernacular_P0_Settings_StarRequiredPlaceHolder_Label = 2131034818;
			
			// aapt resource value: 0x7f0502c3
			public const int Vernacular_P0_Settings_TaxProfile_label = 2131034819;
			
			// aapt resource value: 0x7f0502c4
			public const int Vernacular_P0_Settings_UserInfo_label = 2131034820;
			
			// aapt resource value: 0x7f0502c1
			public const int Vernacular_P0_Settings_label = 2131034817;
			
			// aapt resource value: 0x7f0502c6
			public const int Vernacular_P0_SignInButton = 2131034822;
			
			// aapt resource value: 0x7f0502c7
			public const int Vernacular_P0_SignOutTitle = 2131034823;
			
			// aapt resource value: 0x7f0502c8
			public const int Vernacular_P0_Star_RequiredPlaceholder = 2131034824;
			
			// aapt resource value: 0x7f0502c9
			public const int Vernacular_P0_StartPageBackground_Andr = 2131034825;
			
			// aapt resource value: 0x7f0502ca
			public const int Vernacular_P0_StartPageBackground_IOS = 2131034826;
			
			// aapt resource value: 0x7f0502cb
			public const int Vernacular_P0_StartPageBackground_Win = 2131034827;
			
			// aapt resource value: 0x7f0502ce
			public const int Vernacular_P0_Street2_Optional = 2131034830;
			
			// aapt resource value: 0x7f0502cf
			public const int Vernacular_P0_SubTotal_Label = 2131034831;
			
			// aapt resource value: 0x7f0502d0
			public const int Vernacular_P0_Supplier = 2131034832;
			
			// aapt resource value: 0x7f0502d3
			public const int Vernacular_P0_TaskCancelledTitle = 2131034835;
			
			// aapt resource value: 0x7f0502d4
			public const int Vernacular_P0_Tax = 2131034836;
			
			// aapt resource value: 0x7f0502d9
			public const int Vernacular_P0_TaxCreateEdit_AddTaxProfile_label = 2131034841;
			
			// aapt resource value: 0x7f0502da
			public const int Vernacular_P0_TaxCreateEdit_AddTaxRate_label = 2131034842;
			
			// aapt resource value: 0x7f0502db
			public const int Vernacular_P0_TaxCreateEdit_Category_label = 2131034843;
			
			// aapt resource value: 0x7f0502dc
			public const int Vernacular_P0_TaxCreateEdit_TaxRate_label = 2131034844;
			
			// aapt resource value: 0x7f0502dd
			public const int Vernacular_P0_TaxIdNumber = 2131034845;
			
			// aapt resource value: 0x7f0502de
			public const int Vernacular_P0_TaxLocationCanada_Label = 2131034846;

			// aapt resource value: 0x7f0502f1
			public const int Vernacular_P0_TaxProfileCanada_DefaultTaxProfile_Label = 2131034865;
			
			// aapt resource value: 0x7f0502f2
			public const int Vernacular_P0_TaxProfileCanada_GSTNumber_Label = 2131034866;
			
			// aapt resource value: 0x7f0502f3
			public const int Vernacular_P0_TaxProfileCanada_PSTNumber_Label = 2131034867;
			
			// aapt resource value: 0x7f0502f4
			public const int Vernacular_P0_TaxProfileCanada_PSTUser_Label = 2131034868;
			
			// aapt resource value: 0x7f0502f5
			public const int Vernacular_P0_TaxProfileCanada_QSTNumber_Label = 2131034869;
			
			// aapt resource value: 0x7f0502f6
			public const int Vernacular_P0_TaxProfileCanada_QSTUser_Label = 2131034870;
			
			// aapt resource value: 0x7f0502f7
			public const int Vernacular_P0_TaxProfileCreate_TaxRateChangeDate_Label = 2131034871;
			
			// aapt resource value: 0x7f0502f8
			public const int Vernacular_P0_TaxProfileDeleteFailure = 2131034872;
			
			// aapt resource value: 0x7f0502df
			public const int Vernacular_P0_TaxProfile_CombinedTax_Text = 2131034847;
			
			// aapt resource value: 0x7f0502e0
			public const int Vernacular_P0_TaxProfile_CreateEdit_AddTax_Title = 2131034848;
			
			// aapt resource value: 0x7f0502e1
			public const int Vernacular_P0_TaxProfile_CreateEdit_EditTax_Title = 2131034849;
			
			// aapt resource value: 0x7f0502e2
			public const int Vernacular_P0_TaxProfile_CreateEdit_Name_PlaceHolder = 2131034850;
			
			// aapt resource value: 0x7f0502e3
			public const int Vernacular_P0_TaxProfile_CreateEdit_TaxRate_Validation = 2131034851;
			
			// aapt resource value: 0x7f0502e4
			public const int Vernacular_P0_TaxProfile_CreateTaxProfileFailure_Alert_Message = 2131034852;
			
			// aapt resource value: 0x7f0502e5
			public const int Vernacular_P0_TaxProfile_DeleteConfirmation_Alert_Message = 2131034853;
			
			// aapt resource value: 0x7f0502e6
			public const int Vernacular_P0_TaxProfile_DeleteFailureTitle_Alert_Message = 2131034854;
			
			// aapt resource value: 0x7f0502e7
			public const int Vernacular_P0_TaxProfile_DeleteTaxProfile_Label = 2131034855;
			
			// aapt resource value: 0x7f0502e8
			public const int Vernacular_P0_TaxProfile_EditTaxProfile_Label = 2131034856;
			
			// aapt resource value: 0x7f0502e9
			public const int Vernacular_P0_TaxProfile_EditTaxProfile_Title = 2131034857;
			
			// aapt resource value: 0x7f0502eb
			public const int Vernacular_P0_TaxProfile_List_Default_label = 2131034859;
			
			// aapt resource value: 0x7f0502ec
			public const int Vernacular_P0_TaxProfile_List_EmptyMessage = 2131034860;
			
			// aapt resource value: 0x7f0502ed
			public const int Vernacular_P0_TaxProfile_TaxDetails = 2131034861;
			
			// aapt resource value: 0x7f0502ee
			public const int Vernacular_P0_TaxProfile_TaxLocation_Label = 2131034862;
			
			// aapt resource value: 0x7f0502ef
			public const int Vernacular_P0_TaxProfile_UpdateTaxProfileFailure_Alert_Message = 2131034863;
			
			// aapt resource value: 0x7f0502f0
			public const int Vernacular_P0_TaxProfile_ViewTaxProfile_Label = 2131034864;
			
			// aapt resource value: 0x7f0502ea
			public const int Vernacular_P0_TaxProfile_label = 2131034858;
			
			// aapt resource value: 0x7f0502f9
			public const int Vernacular_P0_TaxRate = 2131034873;
			
			// aapt resource value: 0x7f050309
			public const int Vernacular_P0_TaxRateCreate_Date_Label = 2131034889;
			
			// aapt resource value: 0x7f05030a
			public const int Vernacular_P0_TaxRateCreate_TaxRateChangeDate_Label = 2131034890;
			
			// aapt resource value: 0x7f05030b
			public const int Vernacular_P0_TaxRateDeleteFailure = 2131034891;
			
			// aapt resource value: 0x7f0502fb
			public const int Vernacular_P0_TaxRate_Components_Label = 2131034875;
			
			// aapt resource value: 0x7f0502fc
			public const int Vernacular_P0_TaxRate_CreateEdit_AddTax_Title = 2131034876;
			
			// aapt resource value: 0x7f0502fd
			public const int Vernacular_P0_TaxRate_CreateEdit_EditTax_Title = 2131034877;
			
			// aapt resource value: 0x7f0502fe
			public const int Vernacular_P0_TaxRate_CreateEdit_Name_PlaceHolder = 2131034878;
			
			// aapt resource value: 0x7f0502ff
			public const int Vernacular_P0_TaxRate_CreateTaxRateFailure_Alert_Message = 2131034879;
			
			// aapt resource value: 0x7f050301
			public const int Vernacular_P0_TaxRate_DeleteConfirmation_Alert_Message = 2131034881;
			
			// aapt resource value: 0x7f050302
			public const int Vernacular_P0_TaxRate_DeleteFailureTitle_Alert_Message = 2131034882;
			
			// aapt resource value: 0x7f050303
			public const int Vernacular_P0_TaxRate_DeleteTaxRate_Label = 2131034883;
			
			// aapt resource value: 0x7f050300
			public const int Vernacular_P0_TaxRate_Delete_Label = 2131034880;
			
			// aapt resource value: 0x7f050304
			public const int Vernacular_P0_TaxRate_Edit_Label = 2131034884;
			
			// aapt resource value: 0x7f050306
			public const int Vernacular_P0_TaxRate_List_EmptyMessage = 2131034886;
			
			// aapt resource value: 0x7f050307
			public const int Vernacular_P0_TaxRate_UpdateTaxRateFailure_Alert_Message = 2131034887;
			
			// aapt resource value: 0x7f050308
			public const int Vernacular_P0_TaxRate_View_Label = 2131034888;
			
			// aapt resource value: 0x7f050305
			public const int Vernacular_P0_TaxRate_label = 2131034885;
			
			// aapt resource value: 0x7f05030c
			public const int Vernacular_P0_TaxRates_Title = 2131034892;
			
			// aapt resource value: 0x7f0502d5
			public const int Vernacular_P0_Tax_ID = 2131034837;
			
			// aapt resource value: 0x7f0502d6
			public const int Vernacular_P0_Tax_Office_Title = 2131034838;
			
			// aapt resource value: 0x7f0502d7
			public const int Vernacular_P0_Tax_Rates = 2131034839;
			
			// aapt resource value: 0x7f0502d8
			public const int Vernacular_P0_Taxation_Type = 2131034840;
			
			// aapt resource value: 0x7f05030d
			public const int Vernacular_P0_TermsAndConditions_Andr = 2131034893;
			
			// aapt resource value: 0x7f05030e
			public const int Vernacular_P0_TermsAndConditions_IOS = 2131034894;
			
			// aapt resource value: 0x7f05030f
			public const int Vernacular_P0_TermsAndConditions_Win = 2131034895;
			
			// aapt resource value: 0x7f050310
			public const int Vernacular_P0_Titleofyourproduct = 2131034896;
			
			// aapt resource value: 0x7f050311
			public const int Vernacular_P0_Titleofyourservice = 2131034897;
			
			// aapt resource value: 0x7f050312
			public const int Vernacular_P0_ToolBar_Delete_Icon_Andr = 2131034898;
			
			// aapt resource value: 0x7f050313
			public const int Vernacular_P0_ToolBar_Delete_Icon_IOS = 2131034899;
			
			// aapt resource value: 0x7f050314
			public const int Vernacular_P0_ToolBar_Delete_Icon_Win = 2131034900;
			
			// aapt resource value: 0x7f050318
			public const int Vernacular_P0_TotalLabel = 2131034904;
			
			// aapt resource value: 0x7f050319
			public const int Vernacular_P0_TotalOwed = 2131034905;
			
			// aapt resource value: 0x7f05031a
			public const int Vernacular_P0_TotalPrompt = 2131034906;
			
			// aapt resource value: 0x7f050315
			public const int Vernacular_P0_Total_Amount_Label = 2131034901;
			
			// aapt resource value: 0x7f050316
			public const int Vernacular_P0_Total_VAT_Label = 2131034902;
			
			// aapt resource value: 0x7f05031c
			public const int Vernacular_P0_TypeOfSaleLabel = 2131034908;
			
			// aapt resource value: 0x7f05031d
			public const int Vernacular_P0_TypeOfSaleRequired = 2131034909;
			
			// aapt resource value: 0x7f05031e
			public const int Vernacular_P0_UnpaidHeader_Andr = 2131034910;
			
			// aapt resource value: 0x7f05031f
			public const int Vernacular_P0_UnpaidHeader_IOS = 2131034911;
			
			// aapt resource value: 0x7f050320
			public const int Vernacular_P0_UnpaidHeader_Win = 2131034912;
			
			// aapt resource value: 0x7f050322
			public const int Vernacular_P0_UpdateAppNotifyEmailAdress = 2131034914;
			
			// aapt resource value: 0x7f050323
			public const int Vernacular_P0_UpdateAppNotifyEmailSubject = 2131034915;
			
			// aapt resource value: 0x7f050324
			public const int Vernacular_P0_UpdateAppNotifyEmailText = 2131034916;
			
			// aapt resource value: 0x7f050325
			public const int Vernacular_P0_UpdateAppNotifyImage = 2131034917;
			
			// aapt resource value: 0x7f050326
			public const int Vernacular_P0_UpdateAppNotifyText1 = 2131034918;
			
			// aapt resource value: 0x7f050327
			public const int Vernacular_P0_UpdateAppNotifyText2 = 2131034919;
			
			// aapt resource value: 0x7f050321
			public const int Vernacular_P0_Update_Available = 2131034913;
			
			// aapt resource value: 0x7f050328
			public const int Vernacular_P0_UpgradeNotifyImage = 2131034920;
			
			// aapt resource value: 0x7f050329
			public const int Vernacular_P0_UpgradeNotifyText = 2131034921;
			
			// aapt resource value: 0x7f05032a
			public const int Vernacular_P0_UserInfo_CreateFailure_Msg = 2131034922;
			
			// aapt resource value: 0x7f05032b
			public const int Vernacular_P0_VAT_BOX_TITLE = 2131034923;
			
			// aapt resource value: 0x7f05032d
			public const int Vernacular_P0_VatNumber = 2131034925;
			
			// aapt resource value: 0x7f050353
			public const int Vernacular_P0_Vendor_Placeholder = 2131034963;
			
			// aapt resource value: 0x7f05032f
			public const int Vernacular_P0_Verifying = 2131034927;
			
			// aapt resource value: 0x7f050330
			public const int Vernacular_P0_Version_Update_Message = 2131034928;
			
			// aapt resource value: 0x7f050331
			public const int Vernacular_P0_Web_Address = 2131034929;
			
			// aapt resource value: 0x7f050332
			public const int Vernacular_P0_Yes = 2131034930;
			
			// aapt resource value: 0x7f05003c
			public const int Vernacular_P0__ = 2131034172;
			
			// aapt resource value: 0x7f050051
			public const int Vernacular_P0_addexpense = 2131034193;
			
			// aapt resource value: 0x7f050073
			public const int Vernacular_P0_bankaccountLabel = 2131034227;
			
			// aapt resource value: 0x7f0500ba
			public const int Vernacular_P0_contactinformation_Andr = 2131034298;
			
			// aapt resource value: 0x7f0500bb
			public const int Vernacular_P0_contactinformation_IOS = 2131034299;
			
			// aapt resource value: 0x7f0500bc
			public const int Vernacular_P0_contactinformation_Win = 2131034300;
			
			// aapt resource value: 0x7f0500c6
			public const int Vernacular_P0_contacttyperequired = 2131034310;
			
			// aapt resource value: 0x7f0500cb
			public const int Vernacular_P0_county = 2131034315;
			
			// aapt resource value: 0x7f0500d2
			public const int Vernacular_P0_current = 2131034322;
			
			// aapt resource value: 0x7f0500e4
			public const int Vernacular_P0_default_from_customer = 2131034340;
			
			// aapt resource value: 0x7f0500f5
			public const int Vernacular_P0_deliveryaddrs_Andr = 2131034357;
			
			// aapt resource value: 0x7f0500f6
			public const int Vernacular_P0_deliveryaddrs_IOS = 2131034358;
			
			// aapt resource value: 0x7f0500f7
			public const int Vernacular_P0_deliveryaddrs_Win = 2131034359;
			
			// aapt resource value: 0x7f050127
			public const int Vernacular_P0_en45GB = 2131034407;

			// aapt resource value: 0x7f050146
			public const int Vernacular_P0_expenseType = 2131034438;
			
			// aapt resource value: 0x7f050354
			public const int Vernacular_P0_expensesDeletedMessage = 2131034964;
			
			// aapt resource value: 0x7f050138
			public const int Vernacular_P0_expenses_createEdit_bankpayment = 2131034424;
			
			// aapt resource value: 0x7f050139
			public const int Vernacular_P0_expenses_createEdit_cashpayment = 2131034425;
			
			// aapt resource value: 0x7f05016b
			public const int Vernacular_P0_includesvat = 2131034475;

			// aapt resource value: 0x7f0501a2
			public const int Vernacular_P0_loginpin_blank_image = 2131034530;

			// aapt resource value: 0x7f0501a3
			public const int Vernacular_P0_loginpin_clear_image = 2131034531;
			
			// aapt resource value: 0x7f0501a4
			public const int Vernacular_P0_loginpin_confirmPasscode_label = 2131034532;
			
			// aapt resource value: 0x7f0501a5
			public const int Vernacular_P0_loginpin_createPasscode_label = 2131034533;
			
			// aapt resource value: 0x7f0501a6
			public const int Vernacular_P0_loginpin_delete_image = 2131034534;
			
			// aapt resource value: 0x7f0501a7
			public const int Vernacular_P0_loginpin_enterPasscode_label = 2131034535;
			
			// aapt resource value: 0x7f0501a8
			public const int Vernacular_P0_loginpin_pinDo_image_Andr = 2131034536;
			
			// aapt resource value: 0x7f0501a9
			public const int Vernacular_P0_loginpin_pinDo_image_IOS = 2131034537;
			
			// aapt resource value: 0x7f0501aa
			public const int Vernacular_P0_loginpin_pinDo_image_Win = 2131034538;
			
			// aapt resource value: 0x7f0501ab
			public const int Vernacular_P0_loginpin_pinDone_image_Andr = 2131034539;
			
			// aapt resource value: 0x7f0501ac
			public const int Vernacular_P0_loginpin_pinDone_image_IOS = 2131034540;
			
			// aapt resource value: 0x7f0501ad
			public const int Vernacular_P0_loginpin_pinDone_image_Win = 2131034541;
			
			// aapt resource value: 0x7f0501ae
			public const int Vernacular_P0_loginpin_pinEight_image = 2131034542;
			
			// aapt resource value: 0x7f0501af
			public const int Vernacular_P0_loginpin_pinEight_image_pressed = 2131034543;
			
			// aapt resource value: 0x7f0501b0
			public const int Vernacular_P0_loginpin_pinFive_image = 2131034544;
			
			// aapt resource value: 0x7f0501b1
			public const int Vernacular_P0_loginpin_pinFive_image_pressed = 2131034545;
			
			// aapt resource value: 0x7f0501b2
			public const int Vernacular_P0_loginpin_pinFour_image = 2131034546;
			
			// aapt resource value: 0x7f0501b3
			public const int Vernacular_P0_loginpin_pinFour_image_pressed = 2131034547;
			
			// aapt resource value: 0x7f0501b4
			public const int Vernacular_P0_loginpin_pinNine_image = 2131034548;
			
			// aapt resource value: 0x7f0501b5
			public const int Vernacular_P0_loginpin_pinNine_image_pressed = 2131034549;
			
			// aapt resource value: 0x7f0501b6
			public const int Vernacular_P0_loginpin_pinOne_image = 2131034550;
			
			// aapt resource value: 0x7f0501b7
			public const int Vernacular_P0_loginpin_pinOne_image_pressed = 2131034551;
			
			// aapt resource value: 0x7f0501b8
			public const int Vernacular_P0_loginpin_pinSeven_image = 2131034552;
			
			// aapt resource value: 0x7f0501b9
			public const int Vernacular_P0_loginpin_pinSeven_image_pressed = 2131034553;
			
			// aapt resource value: 0x7f0501ba
			public const int Vernacular_P0_loginpin_pinSix_image = 2131034554;
			
			// aapt resource value: 0x7f0501bb
			public const int Vernacular_P0_loginpin_pinSix_image_pressed = 2131034555;
			
			// aapt resource value: 0x7f0501bc
			public const int Vernacular_P0_loginpin_pinThree_image = 2131034556;
			
			// aapt resource value: 0x7f0501bd
			public const int Vernacular_P0_loginpin_pinThree_image_pressed = 2131034557;
			
			// aapt resource value: 0x7f0501be
			public const int Vernacular_P0_loginpin_pinTwo_image = 2131034558;
			
			// aapt resource value: 0x7f0501bf
			public const int Vernacular_P0_loginpin_pinTwo_image_pressed = 2131034559;
			
			// aapt resource value: 0x7f0501c0
			public const int Vernacular_P0_loginpin_pinZero_image = 2131034560;
			
			// aapt resource value: 0x7f0501c1
			public const int Vernacular_P0_loginpin_pinZero_image_pressed = 2131034561;
			
			// aapt resource value: 0x7f0501c2
			public const int Vernacular_P0_mainaddrs_Andr = 2131034562;
			
			// aapt resource value: 0x7f0501c3
			public const int Vernacular_P0_mainaddrs_IOS = 2131034563;
			
			// aapt resource value: 0x7f0501c4
			public const int Vernacular_P0_mainaddrs_Win = 2131034564;
			
			// aapt resource value: 0x7f0501ce
			public const int Vernacular_P0_nameLabel = 2131034574;
			
			// aapt resource value: 0x7f0501df
			public const int Vernacular_P0_noconnection = 2131034591;
			
			// aapt resource value: 0x7f0501f3
			public const int Vernacular_P0_paidtoLabel = 2131034611;

			// aapt resource value: 0x7f0501f8
			public const int Vernacular_P0_passcode_pin_blank_selector_Andr = 2131034616;
			
			// aapt resource value: 0x7f0501f9
			public const int Vernacular_P0_passcode_pin_delete_selector_Andr = 2131034617;
			
			// aapt resource value: 0x7f0501fa
			public const int Vernacular_P0_passcode_pin_eight_selector_Andr = 2131034618;
			
			// aapt resource value: 0x7f0501fb
			public const int Vernacular_P0_passcode_pin_five_selector_Andr = 2131034619;
			
			// aapt resource value: 0x7f0501fc
			public const int Vernacular_P0_passcode_pin_forgot_selector_Andr = 2131034620;
			
			// aapt resource value: 0x7f0501fd
			public const int Vernacular_P0_passcode_pin_four_selector_Andr = 2131034621;
			
			// aapt resource value: 0x7f0501fe
			public const int Vernacular_P0_passcode_pin_nine_selector_Andr = 2131034622;
			
			// aapt resource value: 0x7f0501ff
			public const int Vernacular_P0_passcode_pin_one_selector_Andr = 2131034623;
			
			// aapt resource value: 0x7f050200
			public const int Vernacular_P0_passcode_pin_seven_selector_Andr = 2131034624;
			
			// aapt resource value: 0x7f050201
			public const int Vernacular_P0_passcode_pin_six_selector_Andr = 2131034625;
			
			// aapt resource value: 0x7f050202
			public const int Vernacular_P0_passcode_pin_three_selector_Andr = 2131034626;
			
			// aapt resource value: 0x7f050203
			public const int Vernacular_P0_passcode_pin_two_selector_Andr = 2131034627;
			
			// aapt resource value: 0x7f050204
			public const int Vernacular_P0_passcode_pin_zero_selector_Andr = 2131034628;

			// aapt resource value: 0x7f050206
			public const int Vernacular_P0_paymentdateLabel = 2131034630;
			
			// aapt resource value: 0x7f050207
			public const int Vernacular_P0_paymentmethodLabel = 2131034631;
			
			// aapt resource value: 0x7f050214
			public const int Vernacular_P0_postcode = 2131034644;

			// aapt resource value: 0x7f05023f
			public const int Vernacular_P0_referenceLabel = 2131034687;
			
			// aapt resource value: 0x7f05024a
			public const int Vernacular_P0_belvivan_logo_image = 2131034698;
			
			// aapt resource value: 0x7f0502c5
			public const int Vernacular_P0_setupbankaccount = 2131034821;

			// aapt resource value: 0x7f0502cc
			public const int Vernacular_P0_street1 = 2131034828;

			// aapt resource value: 0x7f0502cd
			public const int Vernacular_P0_street2 = 2131034829;
			
			// aapt resource value: 0x7f0502d1
			public const int Vernacular_P0_supplier_details = 2131034833;
			
			// aapt resource value: 0x7f0502d2
			public const int Vernacular_P0_supplier_name = 2131034834;
			
			// aapt resource value: 0x7f0502fa
			public const int Vernacular_P0_taxRate_CombinedTax_Text = 2131034874;
			
			// aapt resource value: 0x7f050317
			public const int Vernacular_P0_totalincludesvat = 2131034903;
			
			// aapt resource value: 0x7f05031b
			public const int Vernacular_P0_towncity = 2131034907;
			
			// aapt resource value: 0x7f05032c
			public const int Vernacular_P0_vatamountLabel = 2131034924;
			
			// aapt resource value: 0x7f05032e
			public const int Vernacular_P0_vatrateLabel = 2131034926;

			// aapt resource value: 0x7f050002
			public const int accept = 2131034114;

			// aapt resource value: 0x7f050007
			public const int auth_google_play_services_client_facebook_display_name = 2131034119;
			
			// aapt resource value: 0x7f050006
			public const int auth_google_play_services_client_google_display_name = 2131034118;

			// aapt resource value: 0x7f050026
			public const int com_facebook_image_download_unknown_error = 2131034150;
			
			// aapt resource value: 0x7f050027
			public const int com_facebook_internet_permission_error_message = 2131034151;
			
			// aapt resource value: 0x7f050028
			public const int com_facebook_internet_permission_error_title = 2131034152;
			
			// aapt resource value: 0x7f050029
			public const int com_facebook_like_button_liked = 2131034153;
			
			// aapt resource value: 0x7f05002a
			public const int com_facebook_like_button_not_liked = 2131034154;
			
			// aapt resource value: 0x7f05002b
			public const int com_facebook_loading = 2131034155;
			
			// aapt resource value: 0x7f05002c
			public const int com_facebook_loginview_cancel_action = 2131034156;
			
			// aapt resource value: 0x7f05002d
			public const int com_facebook_loginview_log_in_button = 2131034157;
			
			// aapt resource value: 0x7f05002e
			public const int com_facebook_loginview_log_in_button_long = 2131034158;
			
			// aapt resource value: 0x7f05002f
			public const int com_facebook_loginview_log_out_action = 2131034159;
			
			// aapt resource value: 0x7f050030
			public const int com_facebook_loginview_log_out_button = 2131034160;
			
			// aapt resource value: 0x7f050031
			public const int com_facebook_loginview_logged_in_as = 2131034161;
			
			// aapt resource value: 0x7f050032
			public const int com_facebook_loginview_logged_in_using_facebook = 2131034162;
			
			// aapt resource value: 0x7f050033
			public const int com_facebook_send_button_text = 2131034163;
			
			// aapt resource value: 0x7f050034
			public const int com_facebook_share_button_text = 2131034164;
			
			// aapt resource value: 0x7f050035
			public const int com_facebook_tooltip_default = 2131034165;
			
			// aapt resource value: 0x7f05000a
			public const int common_android_wear_notification_needs_update_text = 2131034122;

			// aapt resource value: 0x7f050017
			public const int common_android_wear_update_text = 2131034135;
			
			// aapt resource value: 0x7f050015
			public const int common_android_wear_update_title = 2131034133;

			// aapt resource value: 0x7f050023
			public const int common_google_play_services_api_unavailable_text = 2131034147;
			
			// aapt resource value: 0x7f050013
			public const int common_google_play_services_enable_button = 2131034131;

			// aapt resource value: 0x7f050012
			public const int common_google_play_services_enable_text = 2131034130;
			
			// aapt resource value: 0x7f050011
			public const int common_google_play_services_enable_title = 2131034129;
			
			// aapt resource value: 0x7f05000c
			public const int common_google_play_services_error_notification_requested_by_msg = 2131034124;
			
			// aapt resource value: 0x7f050010
			public const int common_google_play_services_install_button = 2131034128;
			
			// aapt resource value: 0x7f05000e
			public const int common_google_play_services_install_text_phone = 2131034126;
			
			// aapt resource value: 0x7f05000f
			public const int common_google_play_services_install_text_tablet = 2131034127;
			
			// aapt resource value: 0x7f05000d
			public const int common_google_play_services_install_title = 2131034125;
			
			// aapt resource value: 0x7f05001d
			public const int common_google_play_services_invalid_account_text = 2131034141;
			
			// aapt resource value: 0x7f05001c
			public const int common_google_play_services_invalid_account_title = 2131034140;
			
			// aapt resource value: 0x7f05000b
			public const int common_google_play_services_needs_enabling_title = 2131034123;
			
			// aapt resource value: 0x7f05001b
			public const int common_google_play_services_network_error_text = 2131034139;
			
			// aapt resource value: 0x7f05001a
			public const int common_google_play_services_network_error_title = 2131034138;
			
			// aapt resource value: 0x7f050009
			public const int common_google_play_services_notification_needs_update_title = 2131034121;

			// aapt resource value: 0x7f050008
			public const int common_google_play_services_notification_ticker = 2131034120;
			
			// aapt resource value: 0x7f050025
			public const int common_google_play_services_sign_in_failed_text = 2131034149;
			
			// aapt resource value: 0x7f050024
			public const int common_google_play_services_sign_in_failed_title = 2131034148;
			
			// aapt resource value: 0x7f05001e
			public const int common_google_play_services_unknown_issue = 2131034142;
			
			// aapt resource value: 0x7f050020
			public const int common_google_play_services_unsupported_text = 2131034144;
			
			// aapt resource value: 0x7f05001f
			public const int common_google_play_services_unsupported_title = 2131034143;
			
			// aapt resource value: 0x7f050021
			public const int common_google_play_services_update_button = 2131034145;
			
			// aapt resource value: 0x7f050016
			public const int common_google_play_services_update_text = 2131034134;
			
			// aapt resource value: 0x7f050014
			public const int common_google_play_services_update_title = 2131034132;
			
			// aapt resource value: 0x7f050019
			public const int common_google_play_services_updating_text = 2131034137;
			
			// aapt resource value: 0x7f050018
			public const int common_google_play_services_updating_title = 2131034136;
			
			// aapt resource value: 0x7f050022
			public const int common_open_on_phone = 2131034146;
			
			// aapt resource value: 0x7f050005
			public const int create_calendar_message = 2131034117;
			
			// aapt resource value: 0x7f050004
			public const int create_calendar_title = 2131034116;

			// aapt resource value: 0x7f050003
			public const int decline = 2131034115;

			// aapt resource value: 0x7f05003a
			public const int facebook_app_id = 2131034170;
			
			// aapt resource value: 0x7f05003b
			public const int facebook_app_id_debug = 2131034171;

			// aapt resource value: 0x7f050039
			public const int library_name = 2131034169;

			// aapt resource value: 0x7f050036
			public const int messenger_send_button_text = 2131034166;

			// aapt resource value: 0x7f050001
			public const int store_picture_message = 2131034113;

			// aapt resource value: 0x7f050000
			public const int store_picture_title = 2131034112;
			
			// aapt resource value: 0x7f050355
			public const int yes = 2131034965;

			static String()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private String()
			{
			}
		}
		
		public class Style
		{
			
			// aapt resource value: 0x7f040001
			public const int MessengerButton = 2130968577;
			
			// aapt resource value: 0x7f040002
			public const int MessengerButton_Blue = 2130968578;
			
			// aapt resource value: 0x7f040003
			public const int MessengerButton_Blue_Large = 2130968579;
			
			// aapt resource value: 0x7f040004
			public const int MessengerButton_Blue_Small = 2130968580;
			
			// aapt resource value: 0x7f040005
			public const int MessengerButton_White = 2130968581;
			
			// aapt resource value: 0x7f040006
			public const int MessengerButton_White_Large = 2130968582;
			
			// aapt resource value: 0x7f040007
			public const int MessengerButton_White_Small = 2130968583;
			
			// aapt resource value: 0x7f040008
			public const int MessengerButtonText = 2130968584;
			
			// aapt resource value: 0x7f040009
			public const int MessengerButtonText_Blue = 2130968585;
			
			// aapt resource value: 0x7f04000a
			public const int MessengerButtonText_Blue_Large = 2130968586;
			
			// aapt resource value: 0x7f04000b
			public const int MessengerButtonText_Blue_Small = 2130968587;
			
			// aapt resource value: 0x7f04000c
			public const int MessengerButtonText_White = 2130968588;
			
			// aapt resource value: 0x7f04000d
			public const int MessengerButtonText_White_Large = 2130968589;
			
			// aapt resource value: 0x7f04000e
			public const int MessengerButtonText_White_Small = 2130968590;
			
			// aapt resource value: 0x7f040016
			public const int SageSplashTheme = 2130968598;
			
			// aapt resource value: 0x7f040017
			public const int SageTheme = 2130968599;
			
			// aapt resource value: 0x7f040018
			public const int SageTheme_Login = 2130968600;
			
			// aapt resource value: 0x7f040019
			public const int SageTheme_MenuTextStyle = 2130968601;
			
			// aapt resource value: 0x7f04001a
			public const int SageTheme_SageActionBar = 2130968602;
			
			// aapt resource value: 0x7f04001d
			public const int SageTheme_SageActionBar_Login = 2130968605;
			
			// aapt resource value: 0x7f04001c
			public const int SageTheme_SageActionBar_SubTitleTextStyle = 2130968604;
			
			// aapt resource value: 0x7f04001b
			public const int SageTheme_SageActionBar_TitleTextStyle = 2130968603;
			
			// aapt resource value: 0x7f040000
			public const int Theme_IAPTheme = 2130968576;
			
			// aapt resource value: 0x7f04000f
			public const int com_facebook_button = 2130968591;
			
			// aapt resource value: 0x7f040010
			public const int com_facebook_button_like = 2130968592;
			
			// aapt resource value: 0x7f040011
			public const int com_facebook_button_send = 2130968593;
			
			// aapt resource value: 0x7f040012
			public const int com_facebook_button_share = 2130968594;
			
			// aapt resource value: 0x7f040013
			public const int com_facebook_loginview_default_style = 2130968595;
			
			// aapt resource value: 0x7f040014
			public const int com_facebook_loginview_silver_style = 2130968596;
			
			// aapt resource value: 0x7f040015
			public const int tooltip_bubble_text = 2130968597;

			static Style()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Style()
			{
			}
		}
		
		public class Styleable
		{
			
			public static int[] AdsAttrs =  new int[] {
					2130771968,
					2130771969,
					2130771970};

			public const int AdsAttrs_adSize = 0;
			
			public const int AdsAttrs_adSizes = 1;
			
			public const int AdsAttrs_adUnitId = 2;
			
			public static int[] LoadingImageView =  new int[] {
					2130771971,
					2130771972,
					2130771973};

			public const int LoadingImageView_circleCrop = 2;
			
			public const int LoadingImageView_imageAspectRatio = 1;
			
			public const int LoadingImageView_imageAspectRatioAdjust = 0;
			
			public static int[] ProgressWheel =  new int[] {
					2130771986,
					2130771987,
					2130771988,
					2130771989,
					2130771990,
					2130771991,
					2130771992,
					2130771993,
					2130771994,
					2130771995,
					2130771996,
					2130771997};

			public const int ProgressWheel_ahBarColor = 3;
			
			public const int ProgressWheel_ahBarLength = 11;
			
			public const int ProgressWheel_ahBarWidth = 10;
			
			public const int ProgressWheel_ahCircleColor = 8;
			
			public const int ProgressWheel_ahDelayMillis = 7;
			
			public const int ProgressWheel_ahRadius = 9;
			
			public const int ProgressWheel_ahRimColor = 4;
			
			public const int ProgressWheel_ahRimWidth = 5;
			
			public const int ProgressWheel_ahSpinSpeed = 6;
			
			public const int ProgressWheel_ahText = 0;
			
			public const int ProgressWheel_ahTextColor = 1;
			
			public const int ProgressWheel_ahTextSize = 2;
			
			public static int[] com_facebook_like_view =  new int[] {
					2130771974,
					2130771975,
					2130771976,
					2130771977,
					2130771978,
					2130771979};

			public const int com_facebook_like_view_com_facebook_auxiliary_view_position = 4;
			
			public const int com_facebook_like_view_com_facebook_foreground_color = 0;
			
			public const int com_facebook_like_view_com_facebook_horizontal_alignment = 5;
			
			public const int com_facebook_like_view_com_facebook_object_id = 1;
			
			public const int com_facebook_like_view_com_facebook_object_type = 2;
			
			public const int com_facebook_like_view_com_facebook_style = 3;
			
			public static int[] com_facebook_login_view =  new int[] {
					2130771980,
					2130771981,
					2130771982,
					2130771983};

			public const int com_facebook_login_view_com_facebook_confirm_logout = 0;
			
			public const int com_facebook_login_view_com_facebook_login_text = 1;
			
			public const int com_facebook_login_view_com_facebook_logout_text = 2;
			
			public const int com_facebook_login_view_com_facebook_tooltip_mode = 3;
			
			public static int[] com_facebook_profile_picture_view =  new int[] {
					2130771984,
					2130771985};

			public const int com_facebook_profile_picture_view_com_facebook_is_cropped = 1;
			
			public const int com_facebook_profile_picture_view_com_facebook_preset_size = 0;

			static Styleable()
			{
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable()
			{
			}
		}
	}
}
