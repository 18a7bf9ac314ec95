#pragma warning disable 1591

namespace QUAVOVEL.Droid {
	
	
	/// <summary>
	///  Auto-Generated Class, do not modify
	/// </summary>
	public partial class Resource {
		

		/// <summary>
		/// Drawable resources
		/// </summary>
		public partial class Drawable {
			
			// aapt resource value: 0x7f020000
			public const int abc_ab_share_pack_mtrl_alpha = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int abc_action_bar_item_background_material = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int abc_btn_borderless_material = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int abc_btn_check_material = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int abc_btn_check_to_on_mtrl_000 = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int abc_btn_check_to_on_mtrl_015 = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int abc_btn_colored_material = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int abc_btn_default_mtrl_shape = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int abc_btn_radio_material = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int abc_btn_radio_to_on_mtrl_000 = 2130837513;
			
			// aapt resource value: 0x7f02000a
			public const int abc_btn_radio_to_on_mtrl_015 = 2130837514;
			
			// aapt resource value: 0x7f02000b
			public const int abc_btn_rating_star_off_mtrl_alpha = 2130837515;
			
			// aapt resource value: 0x7f02000c
			public const int abc_btn_rating_star_on_mtrl_alpha = 2130837516;
			
			// aapt resource value: 0x7f02000d
			public const int abc_btn_switch_to_on_mtrl_00001 = 2130837517;
			
			// aapt resource value: 0x7f02000e
			public const int abc_btn_switch_to_on_mtrl_00012 = 2130837518;
			
			// aapt resource value: 0x7f02000f
			public const int abc_cab_background_internal_bg = 2130837519;
			
			// aapt resource value: 0x7f020010
			public const int abc_cab_background_top_material = 2130837520;
			
			// aapt resource value: 0x7f020011
			public const int abc_cab_background_top_mtrl_alpha = 2130837521;
			
			// aapt resource value: 0x7f020012
			public const int abc_control_background_material = 2130837522;
			
			// aapt resource value: 0x7f020013
			public const int abc_dialog_material_background_dark = 2130837523;
			
			// aapt resource value: 0x7f020014
			public const int abc_dialog_material_background_light = 2130837524;
			
			// aapt resource value: 0x7f020015
			public const int abc_edit_text_material = 2130837525;
			
			// aapt resource value: 0x7f020016
			public const int abc_ic_ab_back_mtrl_am_alpha = 2130837526;
			
			// aapt resource value: 0x7f020017
			public const int abc_ic_clear_mtrl_alpha = 2130837527;
			
			// aapt resource value: 0x7f020018
			public const int abc_ic_commit_search_api_mtrl_alpha = 2130837528;
			
			// aapt resource value: 0x7f020019
			public const int abc_ic_go_search_api_mtrl_alpha = 2130837529;
			
			// aapt resource value: 0x7f02001a
			public const int abc_ic_menu_copy_mtrl_am_alpha = 2130837530;
			
			// aapt resource value: 0x7f02001b
			public const int abc_ic_menu_cut_mtrl_alpha = 2130837531;
			
			// aapt resource value: 0x7f02001c
			public const int abc_ic_menu_moreoverflow_mtrl_alpha = 2130837532;
			
			// aapt resource value: 0x7f02001d
			public const int abc_ic_menu_paste_mtrl_am_alpha = 2130837533;
			
			// aapt resource value: 0x7f02001e
			public const int abc_ic_menu_selectall_mtrl_alpha = 2130837534;
			
			// aapt resource value: 0x7f02001f
			public const int abc_ic_menu_share_mtrl_alpha = 2130837535;
			
			// aapt resource value: 0x7f020020
			public const int abc_ic_search_api_mtrl_alpha = 2130837536;
			
			// aapt resource value: 0x7f020021
			public const int abc_ic_voice_search_api_mtrl_alpha = 2130837537;
			
			// aapt resource value: 0x7f020022
			public const int abc_item_background_holo_dark = 2130837538;
			
			// aapt resource value: 0x7f020023
			public const int abc_item_background_holo_light = 2130837539;
			
			// aapt resource value: 0x7f020024
			public const int abc_list_divider_mtrl_alpha = 2130837540;
			
			// aapt resource value: 0x7f020025
			public const int abc_list_focused_holo = 2130837541;
			
			// aapt resource value: 0x7f020026
			public const int abc_list_longpressed_holo = 2130837542;
			
			// aapt resource value: 0x7f020027
			public const int abc_list_pressed_holo_dark = 2130837543;
			
			// aapt resource value: 0x7f020028
			public const int abc_list_pressed_holo_light = 2130837544;
			
			// aapt resource value: 0x7f020029
			public const int abc_list_selector_background_transition_holo_dark = 2130837545;
			
			// aapt resource value: 0x7f02002a
			public const int abc_list_selector_background_transition_holo_light = 2130837546;
			
			// aapt resource value: 0x7f02002b
			public const int abc_list_selector_disabled_holo_dark = 2130837547;
			
			// aapt resource value: 0x7f02002c
			public const int abc_list_selector_disabled_holo_light = 2130837548;
			
			// aapt resource value: 0x7f02002d
			public const int abc_list_selector_holo_dark = 2130837549;
			
			// aapt resource value: 0x7f02002e
			public const int abc_list_selector_holo_light = 2130837550;
			
			// aapt resource value: 0x7f02002f
			public const int abc_menu_hardkey_panel_mtrl_mult = 2130837551;
			
			// aapt resource value: 0x7f020030
			public const int abc_popup_background_mtrl_mult = 2130837552;
			
			// aapt resource value: 0x7f020031
			public const int abc_ratingbar_full_material = 2130837553;
			
			// aapt resource value: 0x7f020032
			public const int abc_spinner_mtrl_am_alpha = 2130837554;
			
			// aapt resource value: 0x7f020033
			public const int abc_spinner_textfield_background_material = 2130837555;
			
			// aapt resource value: 0x7f020034
			public const int abc_switch_thumb_material = 2130837556;
			
			// aapt resource value: 0x7f020035
			public const int abc_switch_track_mtrl_alpha = 2130837557;
			
			// aapt resource value: 0x7f020036
			public const int abc_tab_indicator_material = 2130837558;
			
			// aapt resource value: 0x7f020037
			public const int abc_tab_indicator_mtrl_alpha = 2130837559;
			
			// aapt resource value: 0x7f020038
			public const int abc_text_cursor_material = 2130837560;
			
			// aapt resource value: 0x7f020039
			public const int abc_textfield_activated_mtrl_alpha = 2130837561;
			
			// aapt resource value: 0x7f02003a
			public const int abc_textfield_default_mtrl_alpha = 2130837562;
			
			// aapt resource value: 0x7f02003b
			public const int abc_textfield_search_activated_mtrl_alpha = 2130837563;
			
			// aapt resource value: 0x7f02003c
			public const int abc_textfield_search_default_mtrl_alpha = 2130837564;
			
			// aapt resource value: 0x7f02003d
			public const int abc_textfield_search_material = 2130837565;
			
			// aapt resource value: 0x7f02003e
			public const int actionbar_background = 2130837566;
			
			// aapt resource value: 0x7f02003f
			public const int Add = 2130837567;
			
			// aapt resource value: 0x7f020040
			public const int AddCreditCard = 2130837568;
			
			// aapt resource value: 0x7f020041
			public const int AddProfilePictureButton = 2130837569;
			
			// aapt resource value: 0x7f020042
			public const int AMEX = 2130837570;
			
			// aapt resource value: 0x7f020043
			public const int Angebot = 2130837571;
			
			// aapt resource value: 0x7f020044
			public const int animationSelvino = 2130837572;
			
			// aapt resource value: 0x7f020045
			public const int ApprovedOK2 = 2130837573;
			
			// aapt resource value: 0x7f020046
			public const int ApprovedOK3 = 2130837574;
			
			// aapt resource value: 0x7f020047
			public const int AvatarPlaceholder = 2130837575;
			
			// aapt resource value: 0x7f020048
			public const int back_arrow_white = 2130837576;
			
			// aapt resource value: 0x7f020049
			public const int BackIcon = 2130837577;
			
			// aapt resource value: 0x7f02004a
			public const int backspace = 2130837578;
			
			// aapt resource value: 0x7f02004b
			public const int bullet_list = 2130837579;
			
			// aapt resource value: 0x7f02004c
			public const int calendar_bg_selector = 2130837580;
			
			// aapt resource value: 0x7f02004d
			public const int CampainCodeFail = 2130837581;
			
			// aapt resource value: 0x7f02004e
			public const int CampainCodeOk = 2130837582;
			
			// aapt resource value: 0x7f02004f
			public const int cell_background = 2130837583;
			
			// aapt resource value: 0x7f020050
			public const int chat = 2130837584;
			
			// aapt resource value: 0x7f020051
			public const int clear = 2130837585;
			
			// aapt resource value: 0x7f020052
			public const int clearButton = 2130837586;
			
			// aapt resource value: 0x7f020053
			public const int clock = 2130837587;
			
			// aapt resource value: 0x7f020054
			public const int CloseIcon = 2130837588;
			
			// aapt resource value: 0x7f020055
			public const int CloseIconBlack = 2130837589;
			
			// aapt resource value: 0x7f020056
			public const int CloseIconWhite = 2130837590;
			
			// aapt resource value: 0x7f020057
			public const int com_facebook_button_background = 2130837591;
			
			// aapt resource value: 0x7f020058
			public const int com_facebook_button_icon = 2130837592;
			
			// aapt resource value: 0x7f020059
			public const int com_facebook_button_like_background = 2130837593;
			
			// aapt resource value: 0x7f02005a
			public const int com_facebook_button_like_icon_selected = 2130837594;
			
			// aapt resource value: 0x7f02005b
			public const int com_facebook_button_login_silver_background = 2130837595;
			
			// aapt resource value: 0x7f02005c
			public const int com_facebook_button_send_background = 2130837596;
			
			// aapt resource value: 0x7f02005d
			public const int com_facebook_button_send_icon = 2130837597;
			
			// aapt resource value: 0x7f02005e
			public const int com_facebook_close = 2130837598;
			
			// aapt resource value: 0x7f02005f
			public const int com_facebook_profile_picture_blank_portrait = 2130837599;
			
			// aapt resource value: 0x7f020060
			public const int com_facebook_profile_picture_blank_square = 2130837600;
			
			// aapt resource value: 0x7f020061
			public const int com_facebook_tooltip_black_background = 2130837601;
			
			// aapt resource value: 0x7f020062
			public const int com_facebook_tooltip_black_bottomnub = 2130837602;
			
			// aapt resource value: 0x7f020063
			public const int com_facebook_tooltip_black_topnub = 2130837603;
			
			// aapt resource value: 0x7f020064
			public const int com_facebook_tooltip_black_xout = 2130837604;
			
			// aapt resource value: 0x7f020065
			public const int com_facebook_tooltip_blue_background = 2130837605;
			
			// aapt resource value: 0x7f020066
			public const int com_facebook_tooltip_blue_bottomnub = 2130837606;
			
			// aapt resource value: 0x7f020067
			public const int com_facebook_tooltip_blue_topnub = 2130837607;
			
			// aapt resource value: 0x7f020068
			public const int com_facebook_tooltip_blue_xout = 2130837608;
			
			// aapt resource value: 0x7f020069
			public const int common_full_open_on_phone = 2130837609;
			
			// aapt resource value: 0x7f02006a
			public const int common_ic_googleplayservices = 2130837610;
			
			// aapt resource value: 0x7f02006b
			public const int common_signin_btn_icon_dark = 2130837611;
			
			// aapt resource value: 0x7f02006c
			public const int common_signin_btn_icon_disabled_dark = 2130837612;
			
			// aapt resource value: 0x7f02006d
			public const int common_signin_btn_icon_disabled_focus_dark = 2130837613;
			
			// aapt resource value: 0x7f02006e
			public const int common_signin_btn_icon_disabled_focus_light = 2130837614;
			
			// aapt resource value: 0x7f02006f
			public const int common_signin_btn_icon_disabled_light = 2130837615;
			
			// aapt resource value: 0x7f020070
			public const int common_signin_btn_icon_focus_dark = 2130837616;
			
			// aapt resource value: 0x7f020071
			public const int common_signin_btn_icon_focus_light = 2130837617;
			
			// aapt resource value: 0x7f020072
			public const int common_signin_btn_icon_light = 2130837618;
			
			// aapt resource value: 0x7f020073
			public const int common_signin_btn_icon_normal_dark = 2130837619;
			
			// aapt resource value: 0x7f020074
			public const int common_signin_btn_icon_normal_light = 2130837620;
			
			// aapt resource value: 0x7f020075
			public const int common_signin_btn_icon_pressed_dark = 2130837621;
			
			// aapt resource value: 0x7f020076
			public const int common_signin_btn_icon_pressed_light = 2130837622;
			
			// aapt resource value: 0x7f020077
			public const int common_signin_btn_text_dark = 2130837623;
			
			// aapt resource value: 0x7f020078
			public const int common_signin_btn_text_disabled_dark = 2130837624;
			
			// aapt resource value: 0x7f020079
			public const int common_signin_btn_text_disabled_focus_dark = 2130837625;
			
			// aapt resource value: 0x7f02007a
			public const int common_signin_btn_text_disabled_focus_light = 2130837626;
			
			// aapt resource value: 0x7f02007b
			public const int common_signin_btn_text_disabled_light = 2130837627;
			
			// aapt resource value: 0x7f02007c
			public const int common_signin_btn_text_focus_dark = 2130837628;
			
			// aapt resource value: 0x7f02007d
			public const int common_signin_btn_text_focus_light = 2130837629;
			
			// aapt resource value: 0x7f02007e
			public const int common_signin_btn_text_light = 2130837630;
			
			// aapt resource value: 0x7f02007f
			public const int common_signin_btn_text_normal_dark = 2130837631;
			
			// aapt resource value: 0x7f020080
			public const int common_signin_btn_text_normal_light = 2130837632;
			
			// aapt resource value: 0x7f020081
			public const int common_signin_btn_text_pressed_dark = 2130837633;
			
			// aapt resource value: 0x7f020082
			public const int common_signin_btn_text_pressed_light = 2130837634;
			
			// aapt resource value: 0x7f020083
			public const int CoundownFrame = 2130837635;
			
			// aapt resource value: 0x7f020084
			public const int date_calendar = 2130837636;
			
			// aapt resource value: 0x7f020085
			public const int date_clock = 2130837637;
			
			// aapt resource value: 0x7f020086
			public const int DeleteCharacterButton = 2130837638;
			
			// aapt resource value: 0x7f020087
			public const int DeleteCharacterIcon = 2130837639;
			
			// aapt resource value: 0x7f020088
			public const int design_fab_background = 2130837640;
			
			// aapt resource value: 0x7f020089
			public const int design_snackbar_background = 2130837641;
			
			// aapt resource value: 0x7f02008a
			public const int DestinationIcon = 2130837642;
			
			// aapt resource value: 0x7f02008b
			public const int DetailDisclosure = 2130837643;
			
			// aapt resource value: 0x7f02008c
			public const int details = 2130837644;
			
			// aapt resource value: 0x7f02008d
			public const int edit_text_selector = 2130837645;
			
			// aapt resource value: 0x7f02008e
			public const int facebook = 2130837646;
			
			// aapt resource value: 0x7f02008f
			public const int fav = 2130837647;
			
			// aapt resource value: 0x7f020090
			public const int favActive = 2130837648;
			
			// aapt resource value: 0x7f020091
			public const int FB_f_Logo__white = 2130837649;
			
			// aapt resource value: 0x7f020092
			public const int flag_ad = 2130837650;
			
			// aapt resource value: 0x7f020093
			public const int flag_ae = 2130837651;
			
			// aapt resource value: 0x7f020094
			public const int flag_af = 2130837652;
			
			// aapt resource value: 0x7f020095
			public const int flag_ag = 2130837653;
			
			// aapt resource value: 0x7f020096
			public const int flag_ai = 2130837654;
			
			// aapt resource value: 0x7f020097
			public const int flag_al = 2130837655;
			
			// aapt resource value: 0x7f020098
			public const int flag_am = 2130837656;
			
			// aapt resource value: 0x7f020099
			public const int flag_ao = 2130837657;
			
			// aapt resource value: 0x7f02009a
			public const int flag_aq = 2130837658;
			
			// aapt resource value: 0x7f02009b
			public const int flag_ar = 2130837659;
			
			// aapt resource value: 0x7f02009c
			public const int flag_as = 2130837660;
			
			// aapt resource value: 0x7f02009d
			public const int flag_at = 2130837661;
			
			// aapt resource value: 0x7f02009e
			public const int flag_au = 2130837662;
			
			// aapt resource value: 0x7f02009f
			public const int flag_aw = 2130837663;
			
			// aapt resource value: 0x7f0200a0
			public const int flag_ax = 2130837664;
			
			// aapt resource value: 0x7f0200a1
			public const int flag_az = 2130837665;
			
			// aapt resource value: 0x7f0200a2
			public const int flag_ba = 2130837666;
			
			// aapt resource value: 0x7f0200a3
			public const int flag_bb = 2130837667;
			
			// aapt resource value: 0x7f0200a4
			public const int flag_bd = 2130837668;
			
			// aapt resource value: 0x7f0200a5
			public const int flag_be = 2130837669;
			
			// aapt resource value: 0x7f0200a6
			public const int flag_bf = 2130837670;
			
			// aapt resource value: 0x7f0200a7
			public const int flag_bg = 2130837671;
			
			// aapt resource value: 0x7f0200a8
			public const int flag_bh = 2130837672;
			
			// aapt resource value: 0x7f0200a9
			public const int flag_bi = 2130837673;
			
			// aapt resource value: 0x7f0200aa
			public const int flag_bj = 2130837674;
			
			// aapt resource value: 0x7f0200ab
			public const int flag_bl = 2130837675;
			
			// aapt resource value: 0x7f0200ac
			public const int flag_bm = 2130837676;
			
			// aapt resource value: 0x7f0200ad
			public const int flag_bn = 2130837677;
			
			// aapt resource value: 0x7f0200ae
			public const int flag_bo = 2130837678;
			
			// aapt resource value: 0x7f0200af
			public const int flag_bq = 2130837679;
			
			// aapt resource value: 0x7f0200b0
			public const int flag_br = 2130837680;
			
			// aapt resource value: 0x7f0200b1
			public const int flag_bs = 2130837681;
			
			// aapt resource value: 0x7f0200b2
			public const int flag_bt = 2130837682;
			
			// aapt resource value: 0x7f0200b3
			public const int flag_bv = 2130837683;
			
			// aapt resource value: 0x7f0200b4
			public const int flag_bw = 2130837684;
			
			// aapt resource value: 0x7f0200b5
			public const int flag_by = 2130837685;
			
			// aapt resource value: 0x7f0200b6
			public const int flag_bz = 2130837686;
			
			// aapt resource value: 0x7f0200b7
			public const int flag_ca = 2130837687;
			
			// aapt resource value: 0x7f0200b8
			public const int flag_cc = 2130837688;
			
			// aapt resource value: 0x7f0200b9
			public const int flag_cd = 2130837689;
			
			// aapt resource value: 0x7f0200ba
			public const int flag_cf = 2130837690;
			
			// aapt resource value: 0x7f0200bb
			public const int flag_cg = 2130837691;
			
			// aapt resource value: 0x7f0200bc
			public const int flag_ch = 2130837692;
			
			// aapt resource value: 0x7f0200bd
			public const int flag_ci = 2130837693;
			
			// aapt resource value: 0x7f0200be
			public const int flag_ck = 2130837694;
			
			// aapt resource value: 0x7f0200bf
			public const int flag_cl = 2130837695;
			
			// aapt resource value: 0x7f0200c0
			public const int flag_cm = 2130837696;
			
			// aapt resource value: 0x7f0200c1
			public const int flag_cn = 2130837697;
			
			// aapt resource value: 0x7f0200c2
			public const int flag_co = 2130837698;
			
			// aapt resource value: 0x7f0200c3
			public const int flag_cr = 2130837699;
			
			// aapt resource value: 0x7f0200c4
			public const int flag_cu = 2130837700;
			
			// aapt resource value: 0x7f0200c5
			public const int flag_cv = 2130837701;
			
			// aapt resource value: 0x7f0200c6
			public const int flag_cw = 2130837702;
			
			// aapt resource value: 0x7f0200c7
			public const int flag_cx = 2130837703;
			
			// aapt resource value: 0x7f0200c8
			public const int flag_cy = 2130837704;
			
			// aapt resource value: 0x7f0200c9
			public const int flag_cz = 2130837705;
			
			// aapt resource value: 0x7f0200ca
			public const int flag_de = 2130837706;
			
			// aapt resource value: 0x7f0200cb
			public const int flag_dj = 2130837707;
			
			// aapt resource value: 0x7f0200cc
			public const int flag_dk = 2130837708;
			
			// aapt resource value: 0x7f0200cd
			public const int flag_dm = 2130837709;
			
			// aapt resource value: 0x7f0200ce
			public const int flag_do = 2130837710;
			
			// aapt resource value: 0x7f0200cf
			public const int flag_dz = 2130837711;
			
			// aapt resource value: 0x7f0200d0
			public const int flag_ec = 2130837712;
			
			// aapt resource value: 0x7f0200d1
			public const int flag_ee = 2130837713;
			
			// aapt resource value: 0x7f0200d2
			public const int flag_eg = 2130837714;
			
			// aapt resource value: 0x7f0200d3
			public const int flag_eh = 2130837715;
			
			// aapt resource value: 0x7f0200d4
			public const int flag_er = 2130837716;
			
			// aapt resource value: 0x7f0200d5
			public const int flag_es = 2130837717;
			
			// aapt resource value: 0x7f0200d6
			public const int flag_et = 2130837718;
			
			// aapt resource value: 0x7f0200d7
			public const int flag_fi = 2130837719;
			
			// aapt resource value: 0x7f0200d8
			public const int flag_fj = 2130837720;
			
			// aapt resource value: 0x7f0200d9
			public const int flag_fk = 2130837721;
			
			// aapt resource value: 0x7f0200da
			public const int flag_fm = 2130837722;
			
			// aapt resource value: 0x7f0200db
			public const int flag_fo = 2130837723;
			
			// aapt resource value: 0x7f0200dc
			public const int flag_fr = 2130837724;
			
			// aapt resource value: 0x7f0200dd
			public const int flag_ga = 2130837725;
			
			// aapt resource value: 0x7f0200de
			public const int flag_gb = 2130837726;
			
			// aapt resource value: 0x7f0200df
			public const int flag_gd = 2130837727;
			
			// aapt resource value: 0x7f0200e0
			public const int flag_ge = 2130837728;
			
			// aapt resource value: 0x7f0200e1
			public const int flag_gf = 2130837729;
			
			// aapt resource value: 0x7f0200e2
			public const int flag_gg = 2130837730;
			
			// aapt resource value: 0x7f0200e3
			public const int flag_gh = 2130837731;
			
			// aapt resource value: 0x7f0200e4
			public const int flag_gi = 2130837732;
			
			// aapt resource value: 0x7f0200e5
			public const int flag_gl = 2130837733;
			
			// aapt resource value: 0x7f0200e6
			public const int flag_gm = 2130837734;
			
			// aapt resource value: 0x7f0200e7
			public const int flag_gn = 2130837735;
			
			// aapt resource value: 0x7f0200e8
			public const int flag_gp = 2130837736;
			
			// aapt resource value: 0x7f0200e9
			public const int flag_gq = 2130837737;
			
			// aapt resource value: 0x7f0200ea
			public const int flag_gr = 2130837738;
			
			// aapt resource value: 0x7f0200eb
			public const int flag_gs = 2130837739;
			
			// aapt resource value: 0x7f0200ec
			public const int flag_gt = 2130837740;
			
			// aapt resource value: 0x7f0200ed
			public const int flag_gu = 2130837741;
			
			// aapt resource value: 0x7f0200ee
			public const int flag_gw = 2130837742;
			
			// aapt resource value: 0x7f0200ef
			public const int flag_gy = 2130837743;
			
			// aapt resource value: 0x7f0200f0
			public const int flag_hk = 2130837744;
			
			// aapt resource value: 0x7f0200f1
			public const int flag_hm = 2130837745;
			
			// aapt resource value: 0x7f0200f2
			public const int flag_hn = 2130837746;
			
			// aapt resource value: 0x7f0200f3
			public const int flag_hr = 2130837747;
			
			// aapt resource value: 0x7f0200f4
			public const int flag_ht = 2130837748;
			
			// aapt resource value: 0x7f0200f5
			public const int flag_hu = 2130837749;
			
			// aapt resource value: 0x7f0200f6
			public const int flag_id = 2130837750;
			
			// aapt resource value: 0x7f0200f7
			public const int flag_ie = 2130837751;
			
			// aapt resource value: 0x7f0200f8
			public const int flag_il = 2130837752;
			
			// aapt resource value: 0x7f0200f9
			public const int flag_im = 2130837753;
			
			// aapt resource value: 0x7f0200fa
			public const int flag_in = 2130837754;
			
			// aapt resource value: 0x7f0200fb
			public const int flag_io = 2130837755;
			
			// aapt resource value: 0x7f0200fc
			public const int flag_iq = 2130837756;
			
			// aapt resource value: 0x7f0200fd
			public const int flag_ir = 2130837757;
			
			// aapt resource value: 0x7f0200fe
			public const int flag_is = 2130837758;
			
			// aapt resource value: 0x7f0200ff
			public const int flag_it = 2130837759;
			
			// aapt resource value: 0x7f020100
			public const int flag_je = 2130837760;
			
			// aapt resource value: 0x7f020101
			public const int flag_jm = 2130837761;
			
			// aapt resource value: 0x7f020102
			public const int flag_jo = 2130837762;
			
			// aapt resource value: 0x7f020103
			public const int flag_jp = 2130837763;
			
			// aapt resource value: 0x7f020104
			public const int flag_ke = 2130837764;
			
			// aapt resource value: 0x7f020105
			public const int flag_kg = 2130837765;
			
			// aapt resource value: 0x7f020106
			public const int flag_kh = 2130837766;
			
			// aapt resource value: 0x7f020107
			public const int flag_ki = 2130837767;
			
			// aapt resource value: 0x7f020108
			public const int flag_km = 2130837768;
			
			// aapt resource value: 0x7f020109
			public const int flag_kn = 2130837769;
			
			// aapt resource value: 0x7f02010a
			public const int flag_kp = 2130837770;
			
			// aapt resource value: 0x7f02010b
			public const int flag_kr = 2130837771;
			
			// aapt resource value: 0x7f02010c
			public const int flag_kw = 2130837772;
			
			// aapt resource value: 0x7f02010d
			public const int flag_ky = 2130837773;
			
			// aapt resource value: 0x7f02010e
			public const int flag_kz = 2130837774;
			
			// aapt resource value: 0x7f02010f
			public const int flag_la = 2130837775;
			
			// aapt resource value: 0x7f020110
			public const int flag_lb = 2130837776;
			
			// aapt resource value: 0x7f020111
			public const int flag_lc = 2130837777;
			
			// aapt resource value: 0x7f020112
			public const int flag_li = 2130837778;
			
			// aapt resource value: 0x7f020113
			public const int flag_lk = 2130837779;
			
			// aapt resource value: 0x7f020114
			public const int flag_lr = 2130837780;
			
			// aapt resource value: 0x7f020115
			public const int flag_ls = 2130837781;
			
			// aapt resource value: 0x7f020116
			public const int flag_lt = 2130837782;
			
			// aapt resource value: 0x7f020117
			public const int flag_lu = 2130837783;
			
			// aapt resource value: 0x7f020118
			public const int flag_lv = 2130837784;
			
			// aapt resource value: 0x7f020119
			public const int flag_ly = 2130837785;
			
			// aapt resource value: 0x7f02011a
			public const int flag_ma = 2130837786;
			
			// aapt resource value: 0x7f02011b
			public const int flag_mc = 2130837787;
			
			// aapt resource value: 0x7f02011c
			public const int flag_md = 2130837788;
			
			// aapt resource value: 0x7f02011d
			public const int flag_me = 2130837789;
			
			// aapt resource value: 0x7f02011e
			public const int flag_mf = 2130837790;
			
			// aapt resource value: 0x7f02011f
			public const int flag_mg = 2130837791;
			
			// aapt resource value: 0x7f020120
			public const int flag_mh = 2130837792;
			
			// aapt resource value: 0x7f020121
			public const int flag_mk = 2130837793;
			
			// aapt resource value: 0x7f020122
			public const int flag_ml = 2130837794;
			
			// aapt resource value: 0x7f020123
			public const int flag_mm = 2130837795;
			
			// aapt resource value: 0x7f020124
			public const int flag_mn = 2130837796;
			
			// aapt resource value: 0x7f020125
			public const int flag_mo = 2130837797;
			
			// aapt resource value: 0x7f020126
			public const int flag_mp = 2130837798;
			
			// aapt resource value: 0x7f020127
			public const int flag_mq = 2130837799;
			
			// aapt resource value: 0x7f020128
			public const int flag_mr = 2130837800;
			
			// aapt resource value: 0x7f020129
			public const int flag_ms = 2130837801;
			
			// aapt resource value: 0x7f02012a
			public const int flag_mt = 2130837802;
			
			// aapt resource value: 0x7f02012b
			public const int flag_mu = 2130837803;
			
			// aapt resource value: 0x7f02012c
			public const int flag_mv = 2130837804;
			
			// aapt resource value: 0x7f02012d
			public const int flag_mw = 2130837805;
			
			// aapt resource value: 0x7f02012e
			public const int flag_mx = 2130837806;
			
			// aapt resource value: 0x7f02012f
			public const int flag_my = 2130837807;
			
			// aapt resource value: 0x7f020130
			public const int flag_mz = 2130837808;
			
			// aapt resource value: 0x7f020131
			public const int flag_na = 2130837809;
			
			// aapt resource value: 0x7f020132
			public const int flag_nc = 2130837810;
			
			// aapt resource value: 0x7f020133
			public const int flag_ne = 2130837811;
			
			// aapt resource value: 0x7f020134
			public const int flag_nf = 2130837812;
			
			// aapt resource value: 0x7f020135
			public const int flag_ng = 2130837813;
			
			// aapt resource value: 0x7f020136
			public const int flag_ni = 2130837814;
			
			// aapt resource value: 0x7f020137
			public const int flag_nl = 2130837815;
			
			// aapt resource value: 0x7f020138
			public const int flag_no = 2130837816;
			
			// aapt resource value: 0x7f020139
			public const int flag_np = 2130837817;
			
			// aapt resource value: 0x7f02013a
			public const int flag_nr = 2130837818;
			
			// aapt resource value: 0x7f02013b
			public const int flag_nu = 2130837819;
			
			// aapt resource value: 0x7f02013c
			public const int flag_nz = 2130837820;
			
			// aapt resource value: 0x7f02013d
			public const int flag_om = 2130837821;
			
			// aapt resource value: 0x7f02013e
			public const int flag_pa = 2130837822;
			
			// aapt resource value: 0x7f02013f
			public const int flag_pe = 2130837823;
			
			// aapt resource value: 0x7f020140
			public const int flag_pf = 2130837824;
			
			// aapt resource value: 0x7f020141
			public const int flag_pg = 2130837825;
			
			// aapt resource value: 0x7f020142
			public const int flag_ph = 2130837826;
			
			// aapt resource value: 0x7f020143
			public const int flag_pk = 2130837827;
			
			// aapt resource value: 0x7f020144
			public const int flag_pl = 2130837828;
			
			// aapt resource value: 0x7f020145
			public const int flag_pm = 2130837829;
			
			// aapt resource value: 0x7f020146
			public const int flag_pn = 2130837830;
			
			// aapt resource value: 0x7f020147
			public const int flag_pr = 2130837831;
			
			// aapt resource value: 0x7f020148
			public const int flag_ps = 2130837832;
			
			// aapt resource value: 0x7f020149
			public const int flag_pt = 2130837833;
			
			// aapt resource value: 0x7f02014a
			public const int flag_pw = 2130837834;
			
			// aapt resource value: 0x7f02014b
			public const int flag_py = 2130837835;
			
			// aapt resource value: 0x7f02014c
			public const int flag_qa = 2130837836;
			
			// aapt resource value: 0x7f02014d
			public const int flag_re = 2130837837;
			
			// aapt resource value: 0x7f02014e
			public const int flag_ro = 2130837838;
			
			// aapt resource value: 0x7f02014f
			public const int flag_rs = 2130837839;
			
			// aapt resource value: 0x7f020150
			public const int flag_ru = 2130837840;
			
			// aapt resource value: 0x7f020151
			public const int flag_rw = 2130837841;
			
			// aapt resource value: 0x7f020152
			public const int flag_sa = 2130837842;
			
			// aapt resource value: 0x7f020153
			public const int flag_sb = 2130837843;
			
			// aapt resource value: 0x7f020154
			public const int flag_sc = 2130837844;
			
			// aapt resource value: 0x7f020155
			public const int flag_sd = 2130837845;
			
			// aapt resource value: 0x7f020156
			public const int flag_se = 2130837846;
			
			// aapt resource value: 0x7f020157
			public const int flag_sg = 2130837847;
			
			// aapt resource value: 0x7f020158
			public const int flag_sh = 2130837848;
			
			// aapt resource value: 0x7f020159
			public const int flag_si = 2130837849;
			
			// aapt resource value: 0x7f02015a
			public const int flag_sj = 2130837850;
			
			// aapt resource value: 0x7f02015b
			public const int flag_sk = 2130837851;
			
			// aapt resource value: 0x7f02015c
			public const int flag_sl = 2130837852;
			
			// aapt resource value: 0x7f02015d
			public const int flag_sm = 2130837853;
			
			// aapt resource value: 0x7f02015e
			public const int flag_sn = 2130837854;
			
			// aapt resource value: 0x7f02015f
			public const int flag_so = 2130837855;
			
			// aapt resource value: 0x7f020160
			public const int flag_sr = 2130837856;
			
			// aapt resource value: 0x7f020161
			public const int flag_ss = 2130837857;
			
			// aapt resource value: 0x7f020162
			public const int flag_st = 2130837858;
			
			// aapt resource value: 0x7f020163
			public const int flag_sv = 2130837859;
			
			// aapt resource value: 0x7f020164
			public const int flag_sx = 2130837860;
			
			// aapt resource value: 0x7f020165
			public const int flag_sy = 2130837861;
			
			// aapt resource value: 0x7f020166
			public const int flag_sz = 2130837862;
			
			// aapt resource value: 0x7f020167
			public const int flag_tc = 2130837863;
			
			// aapt resource value: 0x7f020168
			public const int flag_td = 2130837864;
			
			// aapt resource value: 0x7f020169
			public const int flag_tf = 2130837865;
			
			// aapt resource value: 0x7f02016a
			public const int flag_tg = 2130837866;
			
			// aapt resource value: 0x7f02016b
			public const int flag_th = 2130837867;
			
			// aapt resource value: 0x7f02016c
			public const int flag_tj = 2130837868;
			
			// aapt resource value: 0x7f02016d
			public const int flag_tk = 2130837869;
			
			// aapt resource value: 0x7f02016e
			public const int flag_tl = 2130837870;
			
			// aapt resource value: 0x7f02016f
			public const int flag_tm = 2130837871;
			
			// aapt resource value: 0x7f020170
			public const int flag_tn = 2130837872;
			
			// aapt resource value: 0x7f020171
			public const int flag_to = 2130837873;
			
			// aapt resource value: 0x7f020172
			public const int flag_tr = 2130837874;
			
			// aapt resource value: 0x7f020173
			public const int flag_tt = 2130837875;
			
			// aapt resource value: 0x7f020174
			public const int flag_tv = 2130837876;
			
			// aapt resource value: 0x7f020175
			public const int flag_tw = 2130837877;
			
			// aapt resource value: 0x7f020176
			public const int flag_tz = 2130837878;
			
			// aapt resource value: 0x7f020177
			public const int flag_ua = 2130837879;
			
			// aapt resource value: 0x7f020178
			public const int flag_ug = 2130837880;
			
			// aapt resource value: 0x7f020179
			public const int flag_um = 2130837881;
			
			// aapt resource value: 0x7f02017a
			public const int flag_unknown = 2130837882;
			
			// aapt resource value: 0x7f02017b
			public const int flag_us = 2130837883;
			
			// aapt resource value: 0x7f02017c
			public const int flag_uy = 2130837884;
			
			// aapt resource value: 0x7f02017d
			public const int flag_uz = 2130837885;
			
			// aapt resource value: 0x7f02017e
			public const int flag_va = 2130837886;
			
			// aapt resource value: 0x7f02017f
			public const int flag_vc = 2130837887;
			
			// aapt resource value: 0x7f020180
			public const int flag_ve = 2130837888;
			
			// aapt resource value: 0x7f020181
			public const int flag_vg = 2130837889;
			
			// aapt resource value: 0x7f020182
			public const int flag_vi = 2130837890;
			
			// aapt resource value: 0x7f020183
			public const int flag_vn = 2130837891;
			
			// aapt resource value: 0x7f020184
			public const int flag_vu = 2130837892;
			
			// aapt resource value: 0x7f020185
			public const int flag_wf = 2130837893;
			
			// aapt resource value: 0x7f020186
			public const int flag_ws = 2130837894;
			
			// aapt resource value: 0x7f020187
			public const int flag_ye = 2130837895;
			
			// aapt resource value: 0x7f020188
			public const int flag_yt = 2130837896;
			
			// aapt resource value: 0x7f020189
			public const int flag_za = 2130837897;
			
			// aapt resource value: 0x7f02018a
			public const int flag_zm = 2130837898;
			
			// aapt resource value: 0x7f02018b
			public const int flag_zw = 2130837899;
			
			// aapt resource value: 0x7f02018c
			public const int FollowCar = 2130837900;
			
			// aapt resource value: 0x7f02018d
			public const int fromMarker = 2130837901;
			
			// aapt resource value: 0x7f02018e
			public const int FWDIcon = 2130837902;
			
			// aapt resource value: 0x7f02018f
			public const int FWDIconWhite = 2130837903;
			
			// aapt resource value: 0x7f020190
			public const int gmcheckbox = 2130837904;
			
			// aapt resource value: 0x7f020191
			public const int gmcheckbox_off = 2130837905;
			
			// aapt resource value: 0x7f020192
			public const int gmcheckbox_on = 2130837906;
			
			// aapt resource value: 0x7f020193
			public const int google = 2130837907;
			
			// aapt resource value: 0x7f020194
			public const int Help = 2130837908;
			
			// aapt resource value: 0x7f020195
			public const int ic_cast_dark = 2130837909;
			
			// aapt resource value: 0x7f020196
			public const int ic_cast_disabled_light = 2130837910;
			
			// aapt resource value: 0x7f020197
			public const int ic_cast_light = 2130837911;
			
			// aapt resource value: 0x7f020198
			public const int ic_cast_off_light = 2130837912;
			
			// aapt resource value: 0x7f020199
			public const int ic_cast_on_0_light = 2130837913;
			
			// aapt resource value: 0x7f02019a
			public const int ic_cast_on_1_light = 2130837914;
			
			// aapt resource value: 0x7f02019b
			public const int ic_cast_on_2_light = 2130837915;
			
			// aapt resource value: 0x7f02019c
			public const int ic_cast_on_light = 2130837916;
			
			// aapt resource value: 0x7f02019d
			public const int ic_media_pause = 2130837917;
			
			// aapt resource value: 0x7f02019e
			public const int ic_media_play = 2130837918;
			
			// aapt resource value: 0x7f02019f
			public const int ic_media_route_disabled_mono_dark = 2130837919;
			
			// aapt resource value: 0x7f0201a0
			public const int ic_media_route_off_mono_dark = 2130837920;
			
			// aapt resource value: 0x7f0201a1
			public const int ic_media_route_on_0_mono_dark = 2130837921;
			
			// aapt resource value: 0x7f0201a2
			public const int ic_media_route_on_1_mono_dark = 2130837922;
			
			// aapt resource value: 0x7f0201a3
			public const int ic_media_route_on_2_mono_dark = 2130837923;
			
			// aapt resource value: 0x7f0201a4
			public const int ic_media_route_on_mono_dark = 2130837924;
			
			// aapt resource value: 0x7f0201a5
			public const int ic_menu = 2130837925;
			
			// aapt resource value: 0x7f0201a6
			public const int ic_pause_dark = 2130837926;
			
			// aapt resource value: 0x7f0201a7
			public const int ic_pause_light = 2130837927;
			
			// aapt resource value: 0x7f0201a8
			public const int ic_play_dark = 2130837928;
			
			// aapt resource value: 0x7f0201a9
			public const int ic_play_light = 2130837929;
			
			// aapt resource value: 0x7f0201aa
			public const int ic_setting_dark = 2130837930;
			
			// aapt resource value: 0x7f0201ab
			public const int ic_setting_light = 2130837931;
			
			// aapt resource value: 0x7f0201ac
			public const int Icon = 2130837932;
			
			// aapt resource value: 0x7f0201ad
			public const int in_car = 2130837933;
			
			// aapt resource value: 0x7f0201ae
			public const int loginBackground22 = 2130837934;
			
			// aapt resource value: 0x7f0201af
			public const int loginBackground33 = 2130837935;
			
			// aapt resource value: 0x7f0201b0
			public const int Logo = 2130837936;
			
			// aapt resource value: 0x7f0201b1
			public const int logo_choose_card_mobilepay = 2130837937;
			
			// aapt resource value: 0x7f0201b2
			public const int MagnifierTrans = 2130837938;
			
			// aapt resource value: 0x7f0201b3
			public const int map_pin = 2130837939;
			
			// aapt resource value: 0x7f0201b4
			public const int map_pin_plus = 2130837940;
			
			// aapt resource value: 0x7f0201b5
			public const int map_pin_search = 2130837941;
			
			// aapt resource value: 0x7f0201b6
			public const int MapPin = 2130837942;
			
			// aapt resource value: 0x7f0201b7
			public const int MasterCard = 2130837943;
			
			// aapt resource value: 0x7f0201b8
			public const int MC = 2130837944;
			
			// aapt resource value: 0x7f0201b9
			public const int menu = 2130837945;
			
			// aapt resource value: 0x7f0201ba
			public const int menuIconWhite = 2130837946;
			
			// aapt resource value: 0x7f0201bb
			public const int MessageIconW = 2130837947;
			
			// aapt resource value: 0x7f0201bc
			public const int messenger_bubble_large_blue = 2130837948;
			
			// aapt resource value: 0x7f0201bd
			public const int messenger_bubble_large_white = 2130837949;
			
			// aapt resource value: 0x7f0201be
			public const int messenger_bubble_small_blue = 2130837950;
			
			// aapt resource value: 0x7f0201bf
			public const int messenger_bubble_small_white = 2130837951;
			
			// aapt resource value: 0x7f0201c0
			public const int messenger_button_blue_bg_round = 2130837952;
			
			// aapt resource value: 0x7f0201c1
			public const int messenger_button_blue_bg_selector = 2130837953;
			
			// aapt resource value: 0x7f0201c2
			public const int messenger_button_send_round_shadow = 2130837954;
			
			// aapt resource value: 0x7f0201c3
			public const int messenger_button_white_bg_round = 2130837955;
			
			// aapt resource value: 0x7f0201c4
			public const int messenger_button_white_bg_selector = 2130837956;
			
			// aapt resource value: 0x7f0201c5
			public const int selvino_logo = 2130837957;
			
			// aapt resource value: 0x7f0201c6
			public const int selvino_overlay = 2130837958;
			
			// aapt resource value: 0x7f0201c7
			public const int selvinoLockB = 2130837959;
			
			// aapt resource value: 0x7f0201c8
			public const int selvinoTextLogo = 2130837960;
			
			// aapt resource value: 0x7f0201c9
			public const int MobilePay = 2130837961;
			
			// aapt resource value: 0x7f0201ca
			public const int moreOptions = 2130837962;
			
			// aapt resource value: 0x7f0201cb
			public const int mr_ic_cast_dark = 2130837963;
			
			// aapt resource value: 0x7f0201cc
			public const int mr_ic_cast_light = 2130837964;
			
			// aapt resource value: 0x7f0201cd
			public const int mr_ic_media_route_connecting_mono_dark = 2130837965;
			
			// aapt resource value: 0x7f0201ce
			public const int mr_ic_media_route_connecting_mono_light = 2130837966;
			
			// aapt resource value: 0x7f0201cf
			public const int mr_ic_media_route_mono_dark = 2130837967;
			
			// aapt resource value: 0x7f0201d0
			public const int mr_ic_media_route_mono_light = 2130837968;
			
			// aapt resource value: 0x7f0201d1
			public const int mr_ic_pause_dark = 2130837969;
			
			// aapt resource value: 0x7f0201d2
			public const int mr_ic_pause_light = 2130837970;
			
			// aapt resource value: 0x7f0201d3
			public const int mr_ic_play_dark = 2130837971;
			
			// aapt resource value: 0x7f0201d4
			public const int mr_ic_play_light = 2130837972;
			
			// aapt resource value: 0x7f0201d5
			public const int mr_ic_settings_dark = 2130837973;
			
			// aapt resource value: 0x7f0201d6
			public const int mr_ic_settings_light = 2130837974;
			
			// aapt resource value: 0x7f0201d7
			public const int myPos = 2130837975;
			
			// aapt resource value: 0x7f0201d8
			public const int myposBack = 2130837976;
			
			// aapt resource value: 0x7f0201d9
			public const int myposGlyph = 2130837977;
			
			// aapt resource value: 0x7f0201da
			public const int newMapPin = 2130837978;
			
			// aapt resource value: 0x7f0201db
			public const int next = 2130837979;
			
			// aapt resource value: 0x7f0201dc
			public const int note_dollar = 2130837980;
			
			// aapt resource value: 0x7f020209
			public const int notification_template_icon_bg = 2130838025;
			
			// aapt resource value: 0x7f0201dd
			public const int PhoneCall = 2130837981;
			
			// aapt resource value: 0x7f0201de
			public const int pictureFrame = 2130837982;
			
			// aapt resource value: 0x7f0201df
			public const int PictureFramePlaceholder = 2130837983;
			
			// aapt resource value: 0x7f0201e0
			public const int piggy_bank_coin = 2130837984;
			
			// aapt resource value: 0x7f0201e1
			public const int pluss = 2130837985;
			
			// aapt resource value: 0x7f0201e2
			public const int powered_by_google_dark = 2130837986;
			
			// aapt resource value: 0x7f0201e3
			public const int powered_by_google_light = 2130837987;
			
			// aapt resource value: 0x7f0201e4
			public const int profileImageFrame = 2130837988;
			
			// aapt resource value: 0x7f0201e5
			public const int ratingIcon = 2130837989;
			
			// aapt resource value: 0x7f0201e6
			public const int ratingIconInactive = 2130837990;
			
			// aapt resource value: 0x7f0201e7
			public const int RemoveDestinationIcon = 2130837991;
			
			// aapt resource value: 0x7f0201e8
			public const int search = 2130837992;
			
			// aapt resource value: 0x7f0201e9
			public const int ShadowBottom = 2130837993;
			
			// aapt resource value: 0x7f0201ea
			public const int signpost = 2130837994;
			
			// aapt resource value: 0x7f0201eb
			public const int splash = 2130837995;
			
			// aapt resource value: 0x7f0201ec
			public const int starOff = 2130837996;
			
			// aapt resource value: 0x7f0201ed
			public const int starOn = 2130837997;
			
			// aapt resource value: 0x7f0201ee
			public const int stroller = 2130837998;
			
			// aapt resource value: 0x7f0201ef
			public const int success = 2130837999;
			
			// aapt resource value: 0x7f0201f0
			public const int tab_indicator_ab_example = 2130838000;
			
			// aapt resource value: 0x7f0201f1
			public const int tab_selected_example = 2130838001;
			
			// aapt resource value: 0x7f0201f2
			public const int tab_selected_focused_example = 2130838002;
			
			// aapt resource value: 0x7f0201f3
			public const int tab_selected_pressed_example = 2130838003;
			
			// aapt resource value: 0x7f0201f4
			public const int tab_unselected_example = 2130838004;
			
			// aapt resource value: 0x7f0201f5
			public const int tab_unselected_focused_example = 2130838005;
			
			// aapt resource value: 0x7f0201f6
			public const int tab_unselected_pressed_example = 2130838006;
			
			// aapt resource value: 0x7f0201f7
			public const int tag = 2130838007;
			
			// aapt resource value: 0x7f0201f8
			public const int telephone = 2130838008;
			
			// aapt resource value: 0x7f0201f9
			public const int textboxblank = 2130838009;
			
			// aapt resource value: 0x7f0201fa
			public const int toast = 2130838010;
			
			// aapt resource value: 0x7f0201fb
			public const int toast_error = 2130838011;
			
			// aapt resource value: 0x7f0201fc
			public const int toast_info = 2130838012;
			
			// aapt resource value: 0x7f0201fd
			public const int toast_success = 2130838013;
			
			// aapt resource value: 0x7f0201fe
			public const int toast_warning = 2130838014;
			
			// aapt resource value: 0x7f0201ff
			public const int toMarker = 2130838015;
			
			// aapt resource value: 0x7f020200
			public const int TrackCarButton = 2130838016;
			
			// aapt resource value: 0x7f020201
			public const int trip_rating_bar_full = 2130838017;
			
			// aapt resource value: 0x7f020202
			public const int trip_rating_bar_full_empty = 2130838018;
			
			// aapt resource value: 0x7f020203
			public const int trip_rating_bar_full_filled = 2130838019;
			
			// aapt resource value: 0x7f020204
			public const int users_three = 2130838020;
			
			// aapt resource value: 0x7f020205
			public const int Utrop = 2130838021;
			
			// aapt resource value: 0x7f020206
			public const int Utrop2 = 2130838022;
			
			// aapt resource value: 0x7f020207
			public const int VISACard = 2130838023;
			
			// aapt resource value: 0x7f020208
			public const int visalogo = 2130838024;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		/// <summary>
		/// Resource ids.
		/// </summary>
		public class Id {
			
			// aapt resource value: 0x7f0d008f
			public const int action0 = 2131558543;
			
			// aapt resource value: 0x7f0d0067
			public const int action_bar = 2131558503;
			
			// aapt resource value: 0x7f0d0000
			public const int action_bar_activity_content = 2131558400;
			
			// aapt resource value: 0x7f0d0066
			public const int action_bar_container = 2131558502;
			
			// aapt resource value: 0x7f0d0062
			public const int action_bar_root = 2131558498;
			
			// aapt resource value: 0x7f0d0001
			public const int action_bar_spinner = 2131558401;
			
			// aapt resource value: 0x7f0d004b
			public const int action_bar_subtitle = 2131558475;
			
			// aapt resource value: 0x7f0d004a
			public const int action_bar_title = 2131558474;
			
			// aapt resource value: 0x7f0d0068
			public const int action_context_bar = 2131558504;
			
			// aapt resource value: 0x7f0d0093
			public const int action_divider = 2131558547;
			
			// aapt resource value: 0x7f0d0002
			public const int action_menu_divider = 2131558402;
			
			// aapt resource value: 0x7f0d0003
			public const int action_menu_presenter = 2131558403;
			
			// aapt resource value: 0x7f0d0064
			public const int action_mode_bar = 2131558500;
			
			// aapt resource value: 0x7f0d0063
			public const int action_mode_bar_stub = 2131558499;
			
			// aapt resource value: 0x7f0d004c
			public const int action_mode_close_button = 2131558476;
			
			// aapt resource value: 0x7f0d004d
			public const int activity_chooser_view_content = 2131558477;
			
			// aapt resource value: 0x7f0d0010
			public const int adjust_height = 2131558416;
			
			// aapt resource value: 0x7f0d0011
			public const int adjust_width = 2131558417;
			
			// aapt resource value: 0x7f0d0057
			public const int alertTitle = 2131558487;
			
			// aapt resource value: 0x7f0d0022
			public const int always = 2131558434;
			
			// aapt resource value: 0x7f0d0087
			public const int art = 2131558535;
			
			// aapt resource value: 0x7f0d0045
			public const int automatic = 2131558469;
			
			// aapt resource value: 0x7f0d001f
			public const int beginning = 2131558431;
			
			// aapt resource value: 0x7f0d002e
			public const int bottom = 2131558446;
			
			// aapt resource value: 0x7f0d0041
			public const int box_count = 2131558465;
			
			// aapt resource value: 0x7f0d0042
			public const int button = 2131558466;
			
			// aapt resource value: 0x7f0d005d
			public const int buttonPanel = 2131558493;
			
			// aapt resource value: 0x7f0d008c
			public const int buttons = 2131558540;
			
			// aapt resource value: 0x7f0d009c
			public const int calendar = 2131558556;
			
			// aapt resource value: 0x7f0d0080
			public const int calendar_grid = 2131558528;
			
			// aapt resource value: 0x7f0d0090
			public const int cancel_action = 2131558544;
			
			// aapt resource value: 0x7f0d002f
			public const int center = 2131558447;
			
			// aapt resource value: 0x7f0d0030
			public const int center_horizontal = 2131558448;
			
			// aapt resource value: 0x7f0d0031
			public const int center_vertical = 2131558449;
			
			// aapt resource value: 0x7f0d005f
			public const int checkbox = 2131558495;
			
			// aapt resource value: 0x7f0d0096
			public const int chronometer = 2131558550;
			
			// aapt resource value: 0x7f0d0037
			public const int clip_horizontal = 2131558455;
			
			// aapt resource value: 0x7f0d0038
			public const int clip_vertical = 2131558456;
			
			// aapt resource value: 0x7f0d0023
			public const int collapseActionView = 2131558435;
			
			// aapt resource value: 0x7f0d0078
			public const int com_facebook_body_frame = 2131558520;
			
			// aapt resource value: 0x7f0d007a
			public const int com_facebook_button_xout = 2131558522;
			
			// aapt resource value: 0x7f0d0076
			public const int com_facebook_fragment_container = 2131558518;
			
			// aapt resource value: 0x7f0d0077
			public const int com_facebook_login_activity_progress_bar = 2131558519;
			
			// aapt resource value: 0x7f0d007c
			public const int com_facebook_tooltip_bubble_view_bottom_pointer = 2131558524;
			
			// aapt resource value: 0x7f0d007b
			public const int com_facebook_tooltip_bubble_view_text_body = 2131558523;
			
			// aapt resource value: 0x7f0d0079
			public const int com_facebook_tooltip_bubble_view_top_pointer = 2131558521;
			
			// aapt resource value: 0x7f0d0058
			public const int contentPanel = 2131558488;
			
			// aapt resource value: 0x7f0d005c
			public const int custom = 2131558492;
			
			// aapt resource value: 0x7f0d005b
			public const int customPanel = 2131558491;
			
			// aapt resource value: 0x7f0d000a
			public const int day_view_adapter_class = 2131558410;
			
			// aapt resource value: 0x7f0d0065
			public const int decor_content_parent = 2131558501;
			
			// aapt resource value: 0x7f0d0050
			public const int default_activity_button = 2131558480;
			
			// aapt resource value: 0x7f0d0086
			public const int default_control_frame = 2131558534;
			
			// aapt resource value: 0x7f0d0014
			public const int disableHome = 2131558420;
			
			// aapt resource value: 0x7f0d008d
			public const int disconnect = 2131558541;
			
			// aapt resource value: 0x7f0d0046
			public const int display_always = 2131558470;
			
			// aapt resource value: 0x7f0d0069
			public const int edit_query = 2131558505;
			
			// aapt resource value: 0x7f0d0020
			public const int end = 2131558432;
			
			// aapt resource value: 0x7f0d009b
			public const int end_padder = 2131558555;
			
			// aapt resource value: 0x7f0d0028
			public const int enterAlways = 2131558440;
			
			// aapt resource value: 0x7f0d0029
			public const int enterAlwaysCollapsed = 2131558441;
			
			// aapt resource value: 0x7f0d002a
			public const int exitUntilCollapsed = 2131558442;
			
			// aapt resource value: 0x7f0d004e
			public const int expand_activities_button = 2131558478;
			
			// aapt resource value: 0x7f0d005e
			public const int expanded_menu = 2131558494;
			
			// aapt resource value: 0x7f0d0039
			public const int fill = 2131558457;
			
			// aapt resource value: 0x7f0d003a
			public const int fill_horizontal = 2131558458;
			
			// aapt resource value: 0x7f0d0032
			public const int fill_vertical = 2131558450;
			
			// aapt resource value: 0x7f0d003c
			public const int @fixed = 2131558460;
			
			// aapt resource value: 0x7f0d0004
			public const int home = 2131558404;
			
			// aapt resource value: 0x7f0d0015
			public const int homeAsUp = 2131558421;
			
			// aapt resource value: 0x7f0d000b
			public const int hybrid = 2131558411;
			
			// aapt resource value: 0x7f0d0052
			public const int icon = 2131558482;
			
			// aapt resource value: 0x7f0d0024
			public const int ifRoom = 2131558436;
			
			// aapt resource value: 0x7f0d004f
			public const int image = 2131558479;
			
			// aapt resource value: 0x7f0d009a
			public const int info = 2131558554;
			
			// aapt resource value: 0x7f0d0044
			public const int inline = 2131558468;
			
			// aapt resource value: 0x7f0d0048
			public const int large = 2131558472;
			
			// aapt resource value: 0x7f0d0033
			public const int left = 2131558451;
			
			// aapt resource value: 0x7f0d0094
			public const int line1 = 2131558548;
			
			// aapt resource value: 0x7f0d0098
			public const int line3 = 2131558552;
			
			// aapt resource value: 0x7f0d0012
			public const int listMode = 2131558418;
			
			// aapt resource value: 0x7f0d0051
			public const int list_item = 2131558481;
			
			// aapt resource value: 0x7f0d0092
			public const int media_actions = 2131558546;
			
			// aapt resource value: 0x7f0d0085
			public const int media_route_control_frame = 2131558533;
			
			// aapt resource value: 0x7f0d0081
			public const int media_route_list = 2131558529;
			
			// aapt resource value: 0x7f0d008a
			public const int media_route_volume_layout = 2131558538;
			
			// aapt resource value: 0x7f0d008b
			public const int media_route_volume_slider = 2131558539;
			
			// aapt resource value: 0x7f0d007f
			public const int messenger_send_button = 2131558527;
			
			// aapt resource value: 0x7f0d0021
			public const int middle = 2131558433;
			
			// aapt resource value: 0x7f0d003b
			public const int mini = 2131558459;
			
			// aapt resource value: 0x7f0d001a
			public const int multiply = 2131558426;
			
			// aapt resource value: 0x7f0d0025
			public const int never = 2131558437;
			
			// aapt resource value: 0x7f0d0047
			public const int never_display = 2131558471;
			
			// aapt resource value: 0x7f0d000c
			public const int none = 2131558412;
			
			// aapt resource value: 0x7f0d000d
			public const int normal = 2131558413;
			
			// aapt resource value: 0x7f0d003e
			public const int open_graph = 2131558462;
			
			// aapt resource value: 0x7f0d003f
			public const int page = 2131558463;
			
			// aapt resource value: 0x7f0d002c
			public const int parallax = 2131558444;
			
			// aapt resource value: 0x7f0d0054
			public const int parentPanel = 2131558484;
			
			// aapt resource value: 0x7f0d002d
			public const int pin = 2131558445;
			
			// aapt resource value: 0x7f0d0088
			public const int play_pause = 2131558536;
			
			// aapt resource value: 0x7f0d0005
			public const int progress_circular = 2131558405;
			
			// aapt resource value: 0x7f0d0006
			public const int progress_horizontal = 2131558406;
			
			// aapt resource value: 0x7f0d0061
			public const int radio = 2131558497;
			
			// aapt resource value: 0x7f0d0034
			public const int right = 2131558452;
			
			// aapt resource value: 0x7f0d0083
			public const int route_name = 2131558531;
			
			// aapt resource value: 0x7f0d000e
			public const int satellite = 2131558414;
			
			// aapt resource value: 0x7f0d001b
			public const int screen = 2131558427;
			
			// aapt resource value: 0x7f0d002b
			public const int scroll = 2131558443;
			
			// aapt resource value: 0x7f0d0059
			public const int scrollView = 2131558489;
			
			// aapt resource value: 0x7f0d003d
			public const int scrollable = 2131558461;
			
			// aapt resource value: 0x7f0d006b
			public const int search_badge = 2131558507;
			
			// aapt resource value: 0x7f0d006a
			public const int search_bar = 2131558506;
			
			// aapt resource value: 0x7f0d006c
			public const int search_button = 2131558508;
			
			// aapt resource value: 0x7f0d0071
			public const int search_close_btn = 2131558513;
			
			// aapt resource value: 0x7f0d006d
			public const int search_edit_frame = 2131558509;
			
			// aapt resource value: 0x7f0d0073
			public const int search_go_btn = 2131558515;
			
			// aapt resource value: 0x7f0d006e
			public const int search_mag_icon = 2131558510;
			
			// aapt resource value: 0x7f0d006f
			public const int search_plate = 2131558511;
			
			// aapt resource value: 0x7f0d0070
			public const int search_src_text = 2131558512;
			
			// aapt resource value: 0x7f0d0074
			public const int search_voice_btn = 2131558516;
			
			// aapt resource value: 0x7f0d0075
			public const int select_dialog_listview = 2131558517;
			
			// aapt resource value: 0x7f0d0084
			public const int settings = 2131558532;
			
			// aapt resource value: 0x7f0d0060
			public const int shortcut = 2131558496;
			
			// aapt resource value: 0x7f0d0016
			public const int showCustom = 2131558422;
			
			// aapt resource value: 0x7f0d0017
			public const int showHome = 2131558423;
			
			// aapt resource value: 0x7f0d0018
			public const int showTitle = 2131558424;
			
			// aapt resource value: 0x7f0d0049
			public const int small = 2131558473;
			
			// aapt resource value: 0x7f0d007e
			public const int snackbar_action = 2131558526;
			
			// aapt resource value: 0x7f0d007d
			public const int snackbar_text = 2131558525;
			
			// aapt resource value: 0x7f0d0007
			public const int split_action_bar = 2131558407;
			
			// aapt resource value: 0x7f0d001c
			public const int src_atop = 2131558428;
			
			// aapt resource value: 0x7f0d001d
			public const int src_in = 2131558429;
			
			// aapt resource value: 0x7f0d001e
			public const int src_over = 2131558430;
			
			// aapt resource value: 0x7f0d0043
			public const int standard = 2131558467;
			
			// aapt resource value: 0x7f0d0035
			public const int start = 2131558453;
			
			// aapt resource value: 0x7f0d0091
			public const int status_bar_latest_event_content = 2131558545;
			
			// aapt resource value: 0x7f0d008e
			public const int stop = 2131558542;
			
			// aapt resource value: 0x7f0d0072
			public const int submit_area = 2131558514;
			
			// aapt resource value: 0x7f0d0089
			public const int subtitle = 2131558537;
			
			// aapt resource value: 0x7f0d0013
			public const int tabMode = 2131558419;
			
			// aapt resource value: 0x7f0d000f
			public const int terrain = 2131558415;
			
			// aapt resource value: 0x7f0d0099
			public const int text = 2131558553;
			
			// aapt resource value: 0x7f0d0097
			public const int text2 = 2131558551;
			
			// aapt resource value: 0x7f0d005a
			public const int textSpacerNoButtons = 2131558490;
			
			// aapt resource value: 0x7f0d0095
			public const int time = 2131558549;
			
			// aapt resource value: 0x7f0d0053
			public const int title = 2131558483;
			
			// aapt resource value: 0x7f0d0082
			public const int title_bar = 2131558530;
			
			// aapt resource value: 0x7f0d0056
			public const int title_template = 2131558486;
			
			// aapt resource value: 0x7f0d0036
			public const int top = 2131558454;
			
			// aapt resource value: 0x7f0d0055
			public const int topPanel = 2131558485;
			
			// aapt resource value: 0x7f0d0040
			public const int unknown = 2131558464;
			
			// aapt resource value: 0x7f0d0008
			public const int up = 2131558408;
			
			// aapt resource value: 0x7f0d0019
			public const int useLogo = 2131558425;
			
			// aapt resource value: 0x7f0d0009
			public const int view_offset_helper = 2131558409;
			
			// aapt resource value: 0x7f0d0026
			public const int withText = 2131558438;
			
			// aapt resource value: 0x7f0d0027
			public const int wrap_content = 2131558439;
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
	}
}
#pragma warning restore 1591
