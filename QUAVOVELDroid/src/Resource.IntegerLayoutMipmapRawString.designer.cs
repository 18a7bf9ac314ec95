#pragma warning disable 1591

namespace QUAVOVEL.Droid {
	
	
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		public partial class Integer {
			
			// aapt resource value: 0x7f050002
			public const int abc_config_activityDefaultDur = 2131296258;
			
			// aapt resource value: 0x7f050003
			public const int abc_config_activityShortDur = 2131296259;
			
			// aapt resource value: 0x7f050001
			public const int abc_max_action_buttons = 2131296257;
			
			// aapt resource value: 0x7f050004
			public const int cancel_button_image_alpha = 2131296260;
			
			// aapt resource value: 0x7f050006
			public const int design_snackbar_text_max_lines = 2131296262;
			
			// aapt resource value: 0x7f050000
			public const int google_play_services_version = 2131296256;
			
			// aapt resource value: 0x7f050005
			public const int status_bar_notification_info_maxnum = 2131296261;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f030000
			public const int abc_action_bar_title_item = 2130968576;
			
			// aapt resource value: 0x7f030001
			public const int abc_action_bar_up_container = 2130968577;
			
			// aapt resource value: 0x7f030002
			public const int abc_action_bar_view_list_nav_layout = 2130968578;
			
			// aapt resource value: 0x7f030003
			public const int abc_action_menu_item_layout = 2130968579;
			
			// aapt resource value: 0x7f030004
			public const int abc_action_menu_layout = 2130968580;
			
			// aapt resource value: 0x7f030005
			public const int abc_action_mode_bar = 2130968581;
			
			// aapt resource value: 0x7f030006
			public const int abc_action_mode_close_item_material = 2130968582;
			
			// aapt resource value: 0x7f030007
			public const int abc_activity_chooser_view = 2130968583;
			
			// aapt resource value: 0x7f030008
			public const int abc_activity_chooser_view_list_item = 2130968584;
			
			// aapt resource value: 0x7f030009
			public const int abc_alert_dialog_material = 2130968585;
			
			// aapt resource value: 0x7f03000a
			public const int abc_dialog_title_material = 2130968586;
			
			// aapt resource value: 0x7f03000b
			public const int abc_expanded_menu_layout = 2130968587;
			
			// aapt resource value: 0x7f03000c
			public const int abc_list_menu_item_checkbox = 2130968588;
			
			// aapt resource value: 0x7f03000d
			public const int abc_list_menu_item_icon = 2130968589;
			
			// aapt resource value: 0x7f03000e
			public const int abc_list_menu_item_layout = 2130968590;
			
			// aapt resource value: 0x7f03000f
			public const int abc_list_menu_item_radio = 2130968591;
			
			// aapt resource value: 0x7f030010
			public const int abc_popup_menu_item_layout = 2130968592;
			
			// aapt resource value: 0x7f030011
			public const int abc_screen_content_include = 2130968593;
			
			// aapt resource value: 0x7f030012
			public const int abc_screen_simple = 2130968594;
			
			// aapt resource value: 0x7f030013
			public const int abc_screen_simple_overlay_action_mode = 2130968595;
			
			// aapt resource value: 0x7f030014
			public const int abc_screen_toolbar = 2130968596;
			
			// aapt resource value: 0x7f030015
			public const int abc_search_dropdown_item_icons_2line = 2130968597;
			
			// aapt resource value: 0x7f030016
			public const int abc_search_view = 2130968598;
			
			// aapt resource value: 0x7f030017
			public const int abc_select_dialog_material = 2130968599;
			
			// aapt resource value: 0x7f030018
			public const int com_facebook_activity_layout = 2130968600;
			
			// aapt resource value: 0x7f030019
			public const int com_facebook_login_fragment = 2130968601;
			
			// aapt resource value: 0x7f03001a
			public const int com_facebook_tooltip_bubble = 2130968602;
			
			// aapt resource value: 0x7f03001b
			public const int design_layout_snackbar = 2130968603;
			
			// aapt resource value: 0x7f03001c
			public const int design_layout_snackbar_include = 2130968604;
			
			// aapt resource value: 0x7f03001d
			public const int design_layout_tab_icon = 2130968605;
			
			// aapt resource value: 0x7f03001e
			public const int design_layout_tab_text = 2130968606;
			
			// aapt resource value: 0x7f03001f
			public const int design_navigation_item = 2130968607;
			
			// aapt resource value: 0x7f030020
			public const int design_navigation_item_header = 2130968608;
			
			// aapt resource value: 0x7f030021
			public const int design_navigation_item_separator = 2130968609;
			
			// aapt resource value: 0x7f030022
			public const int design_navigation_item_subheader = 2130968610;
			
			// aapt resource value: 0x7f030023
			public const int design_navigation_menu = 2130968611;
			
			// aapt resource value: 0x7f030024
			public const int loading = 2130968612;
			
			// aapt resource value: 0x7f030025
			public const int messenger_button_send_blue_large = 2130968613;

			// aapt resource value: 0x7f030026
			public const int messenger_button_send_blue_round = 2130968614;
			
			// aapt resource value: 0x7f030027
			public const int messenger_button_send_blue_small = 2130968615;
			
			// aapt resource value: 0x7f030028
			public const int messenger_button_send_white_large = 2130968616;
			
			// aapt resource value: 0x7f030029
			public const int messenger_button_send_white_round = 2130968617;
			
			// aapt resource value: 0x7f03002a
			public const int messenger_button_send_white_small = 2130968618;
			
			// aapt resource value: 0x7f03002b
			public const int month = 2130968619;
			
			// aapt resource value: 0x7f03002c
			public const int mr_media_route_chooser_dialog = 2130968620;
			
			// aapt resource value: 0x7f03002d
			public const int mr_media_route_controller_material_dialog_b = 2130968621;
			
			// aapt resource value: 0x7f03002e
			public const int mr_media_route_list_item = 2130968622;
			
			// aapt resource value: 0x7f03002f
			public const int notification_media_action = 2130968623;
			
			// aapt resource value: 0x7f030030
			public const int notification_media_cancel_action = 2130968624;
			
			// aapt resource value: 0x7f030031
			public const int notification_template_big_media = 2130968625;
			
			// aapt resource value: 0x7f030032
			public const int notification_template_big_media_narrow = 2130968626;

			// aapt resource value: 0x7f030033
			public const int notification_template_lines = 2130968627;
			
			// aapt resource value: 0x7f030034
			public const int notification_template_media = 2130968628;
			
			// aapt resource value: 0x7f030035
			public const int notification_template_part_chronometer = 2130968629;
			
			// aapt resource value: 0x7f030036
			public const int notification_template_part_time = 2130968630;
			
			// aapt resource value: 0x7f030037
			public const int select_dialog_item_material = 2130968631;
			
			// aapt resource value: 0x7f030038
			public const int select_dialog_multichoice_material = 2130968632;
			
			// aapt resource value: 0x7f030039
			public const int select_dialog_singlechoice_material = 2130968633;
			
			// aapt resource value: 0x7f03003a
			public const int support_simple_spinner_dropdown_item = 2130968634;
			
			// aapt resource value: 0x7f03003b
			public const int tripratingbar = 2130968635;
			
			// aapt resource value: 0x7f03003c
			public const int tscalendar = 2130968636;
			
			// aapt resource value: 0x7f03003d
			public const int week = 2130968637;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Mipmap {
			
			// aapt resource value: 0x7f020000
			public const int ic_launcher = 2130903040;
			
			static Mipmap() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Mipmap() {
			}
		}
		
		public partial class Raw {
			
			// aapt resource value: 0x7f060000
			public const int gtm_analytics = 2131099648;
			
			// aapt resource value: 0x7f060001
			public const int selvino = 2131099649;
			
			static Raw() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f070041
			public const int ApplicationName = 2131165249;
			
			// aapt resource value: 0x7f07005c
			public const int BFMT = 2131165276;
			
			// aapt resource value: 0x7f070040
			public const int Hello = 2131165248;
			
			// aapt resource value: 0x7f070070
			public const int MFMT = 2131165296;
			
			// aapt resource value: 0x7f070065
			public const int OFMT = 2131165285;
			
			// aapt resource value: 0x7f070066
			public const int OFMT_3 = 2131165286;
			
			// aapt resource value: 0x7f070067
			public const int OFMT_6 = 2131165287;
			
			// aapt resource value: 0x7f070068
			public const int OFMT_9 = 2131165288;
			
			// aapt resource value: 0x7f070069
			public const int OXFMT = 2131165289;
			
			// aapt resource value: 0x7f07006a
			public const int OXFMT_3 = 2131165290;
			
			// aapt resource value: 0x7f07006b
			public const int OXFMT_6 = 2131165291;
			
			// aapt resource value: 0x7f07006c
			public const int OXFMT_9 = 2131165292;
			
			// aapt resource value: 0x7f07006d
			public const int PFMT_1 = 2131165293;
			
			// aapt resource value: 0x7f07006e
			public const int PFMT_2 = 2131165294;
			
			// aapt resource value: 0x7f07006f
			public const int PFMT_3 = 2131165295;
			
			// aapt resource value: 0x7f07005d
			public const int TFMT = 2131165277;
			
			// aapt resource value: 0x7f07005e
			public const int TFMT_2 = 2131165278;
			
			// aapt resource value: 0x7f07005f
			public const int TFMT_3 = 2131165279;
			
			// aapt resource value: 0x7f070060
			public const int TFMT_4 = 2131165280;
			
			// aapt resource value: 0x7f070061
			public const int TXFMT = 2131165281;
			
			// aapt resource value: 0x7f070062
			public const int TXFMT_2 = 2131165282;
			
			// aapt resource value: 0x7f070063
			public const int TXFMT_3 = 2131165283;
			
			// aapt resource value: 0x7f070064
			public const int TXFMT_4 = 2131165284;
			
			// aapt resource value: 0x7f07002d
			public const int abc_action_bar_home_description = 2131165229;
			
			// aapt resource value: 0x7f07002e
			public const int abc_action_bar_home_description_format = 2131165230;
			
			// aapt resource value: 0x7f07002f
			public const int abc_action_bar_home_subtitle_description_format = 2131165231;
			
			// aapt resource value: 0x7f070030
			public const int abc_action_bar_up_description = 2131165232;
			
			// aapt resource value: 0x7f070031
			public const int abc_action_menu_overflow_description = 2131165233;
			
			// aapt resource value: 0x7f070032
			public const int abc_action_mode_done = 2131165234;
			
			// aapt resource value: 0x7f070033
			public const int abc_activity_chooser_view_see_all = 2131165235;
			
			// aapt resource value: 0x7f070034
			public const int abc_activitychooserview_choose_application = 2131165236;
			
			// aapt resource value: 0x7f070035
			public const int abc_search_hint = 2131165237;
			
			// aapt resource value: 0x7f070036
			public const int abc_searchview_description_clear = 2131165238;
			
			// aapt resource value: 0x7f070037
			public const int abc_searchview_description_query = 2131165239;
			
			// aapt resource value: 0x7f070038
			public const int abc_searchview_description_search = 2131165240;
			
			// aapt resource value: 0x7f070039
			public const int abc_searchview_description_submit = 2131165241;
			
			// aapt resource value: 0x7f07003a
			public const int abc_searchview_description_voice = 2131165242;
			
			// aapt resource value: 0x7f07003b
			public const int abc_shareactionprovider_share_with = 2131165243;
			
			// aapt resource value: 0x7f07003c
			public const int abc_shareactionprovider_share_with_application = 2131165244;
			
			// aapt resource value: 0x7f07003d
			public const int abc_toolbar_collapse_description = 2131165245;
			
			// aapt resource value: 0x7f070057
			public const int app_id = 2131165271;
			
			// aapt resource value: 0x7f070058
			public const int app_name = 2131165272;

			// aapt resource value: 0x7f07003f
			public const int appbar_scrolling_view_behavior = 2131165247;

			// aapt resource value: 0x7f070001
			public const int auth_google_play_services_client_facebook_display_name = 2131165185;

			// aapt resource value: 0x7f070000
			public const int auth_google_play_services_client_google_display_name = 2131165184;
			
			// aapt resource value: 0x7f070042
			public const int com_facebook_image_download_unknown_error = 2131165250;
			
			// aapt resource value: 0x7f070043
			public const int com_facebook_internet_permission_error_message = 2131165251;
			
			// aapt resource value: 0x7f070044
			public const int com_facebook_internet_permission_error_title = 2131165252;
			
			// aapt resource value: 0x7f070045
			public const int com_facebook_like_button_liked = 2131165253;
			
			// aapt resource value: 0x7f070046
			public const int com_facebook_like_button_not_liked = 2131165254;
			
			// aapt resource value: 0x7f070047
			public const int com_facebook_loading = 2131165255;
			
			// aapt resource value: 0x7f070048
			public const int com_facebook_loginview_cancel_action = 2131165256;
			
			// aapt resource value: 0x7f070049
			public const int com_facebook_loginview_log_in_button = 2131165257;
			
			// aapt resource value: 0x7f07004a
			public const int com_facebook_loginview_log_in_button_long = 2131165258;
			
			// aapt resource value: 0x7f07004b
			public const int com_facebook_loginview_log_out_action = 2131165259;
			
			// aapt resource value: 0x7f07004c
			public const int com_facebook_loginview_log_out_button = 2131165260;
			
			// aapt resource value: 0x7f07004d
			public const int com_facebook_loginview_logged_in_as = 2131165261;
			
			// aapt resource value: 0x7f07004e
			public const int com_facebook_loginview_logged_in_using_facebook = 2131165262;
			
			// aapt resource value: 0x7f07004f
			public const int com_facebook_send_button_text = 2131165263;
			
			// aapt resource value: 0x7f070050
			public const int com_facebook_share_button_text = 2131165264;
			
			// aapt resource value: 0x7f070051
			public const int com_facebook_tooltip_default = 2131165265;

			// aapt resource value: 0x7f070004
			public const int common_android_wear_notification_needs_update_text = 2131165188;

			// aapt resource value: 0x7f070011
			public const int common_android_wear_update_text = 2131165201;

			// aapt resource value: 0x7f07000f
			public const int common_android_wear_update_title = 2131165199;

			// aapt resource value: 0x7f07001f
			public const int common_google_play_services_api_unavailable_text = 2131165215;
			
			// aapt resource value: 0x7f07000d
			public const int common_google_play_services_enable_button = 2131165197;
			
			// aapt resource value: 0x7f07000c
			public const int common_google_play_services_enable_text = 2131165196;
			
			// aapt resource value: 0x7f07000b
			public const int common_google_play_services_enable_title = 2131165195;
			
			// aapt resource value: 0x7f070006
			public const int common_google_play_services_error_notification_requested_by_msg = 2131165190;
			
			// aapt resource value: 0x7f07000a
			public const int common_google_play_services_install_button = 2131165194;
			
			// aapt resource value: 0x7f070008
			public const int common_google_play_services_install_text_phone = 2131165192;
			
			// aapt resource value: 0x7f070009
			public const int common_google_play_services_install_text_tablet = 2131165193;
			
			// aapt resource value: 0x7f070007
			public const int common_google_play_services_install_title = 2131165191;
			
			// aapt resource value: 0x7f070017
			public const int common_google_play_services_invalid_account_text = 2131165207;
			
			// aapt resource value: 0x7f070016
			public const int common_google_play_services_invalid_account_title = 2131165206;
			
			// aapt resource value: 0x7f070005
			public const int common_google_play_services_needs_enabling_title = 2131165189;
			
			// aapt resource value: 0x7f070015
			public const int common_google_play_services_network_error_text = 2131165205;
			
			// aapt resource value: 0x7f070014
			public const int common_google_play_services_network_error_title = 2131165204;
			
			// aapt resource value: 0x7f070003
			public const int common_google_play_services_notification_needs_update_title = 2131165187;
			
			// aapt resource value: 0x7f070002
			public const int common_google_play_services_notification_ticker = 2131165186;
			
			// aapt resource value: 0x7f070021
			public const int common_google_play_services_sign_in_failed_text = 2131165217;
			
			// aapt resource value: 0x7f070020
			public const int common_google_play_services_sign_in_failed_title = 2131165216;
			
			// aapt resource value: 0x7f070018
			public const int common_google_play_services_unknown_issue = 2131165208;
			
			// aapt resource value: 0x7f07001a
			public const int common_google_play_services_unsupported_text = 2131165210;
			
			// aapt resource value: 0x7f070019
			public const int common_google_play_services_unsupported_title = 2131165209;
			
			// aapt resource value: 0x7f07001b
			public const int common_google_play_services_update_button = 2131165211;
			
			// aapt resource value: 0x7f070010
			public const int common_google_play_services_update_text = 2131165200;
			
			// aapt resource value: 0x7f07000e
			public const int common_google_play_services_update_title = 2131165198;
			
			// aapt resource value: 0x7f070013
			public const int common_google_play_services_updating_text = 2131165203;
			
			// aapt resource value: 0x7f070012
			public const int common_google_play_services_updating_title = 2131165202;
			
			// aapt resource value: 0x7f07001e
			public const int common_open_on_phone = 2131165214;
			
			// aapt resource value: 0x7f07001c
			public const int common_signin_button_text = 2131165212;
			
			// aapt resource value: 0x7f07001d
			public const int common_signin_button_text_long = 2131165213;
			
			// aapt resource value: 0x7f070055
			public const int day_name_format = 2131165269;
			
			// aapt resource value: 0x7f070053
			public const int invalid_date = 2131165267;
			
			// aapt resource value: 0x7f070056
			public const int library_name = 2131165270;
			
			// aapt resource value: 0x7f070052
			public const int messenger_send_button_text = 2131165266;
			
			// aapt resource value: 0x7f070054
			public const int month_name_format = 2131165268;
			
			// aapt resource value: 0x7f070022
			public const int mr_media_route_button_content_description = 2131165218;
			
			// aapt resource value: 0x7f070023
			public const int mr_media_route_chooser_searching = 2131165219;
			
			// aapt resource value: 0x7f070024
			public const int mr_media_route_chooser_title = 2131165220;
			
			// aapt resource value: 0x7f070025
			public const int mr_media_route_controller_disconnect = 2131165221;
			
			// aapt resource value: 0x7f070026
			public const int mr_media_route_controller_no_info_available = 2131165222;
			
			// aapt resource value: 0x7f070027
			public const int mr_media_route_controller_pause = 2131165223;
			
			// aapt resource value: 0x7f070028
			public const int mr_media_route_controller_play = 2131165224;
			
			// aapt resource value: 0x7f070029
			public const int mr_media_route_controller_settings_description = 2131165225;
			
			// aapt resource value: 0x7f07002a
			public const int mr_media_route_controller_stop = 2131165226;
			
			// aapt resource value: 0x7f07002b
			public const int mr_system_route_name = 2131165227;
			
			// aapt resource value: 0x7f07002c
			public const int mr_user_route_category_name = 2131165228;
			
			// aapt resource value: 0x7f07003e
			public const int status_bar_notification_info_overflow = 2131165246;
			
			// aapt resource value: 0x7f07005a
			public const int notification_title = 2131165274;
			
			// aapt resource value: 0x7f07005b
			public const int storage_container = 2131165275;
			
			// aapt resource value: 0x7f070059
			public const int url_scheme = 2131165273;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
