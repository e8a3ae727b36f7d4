/*
 * Exposes the application's user-facing message texts as static read-only properties, and each one
 * fetches its named entry from the embedded resources at the moment it is read. Every property
 * goes through the lazily created ResourceManager and passes the shared Culture value, so one
 * static culture override applies to all lookups at once. No instance is ever needed: callers read
 * a property such as Messages.appt_cancel_prompt directly. Culture can be set before or between
 * reads, because nothing is captured ahead of the call. The GeneratedCode attribute marks the
 * class as strongly typed resource builder output, so new keys belong in the resource file that
 * feeds it.
 */
namespace BookItCore.AppLocalization {
    using System;
    using System.Reflection;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Messages {
        
        /// <summary>
        /// Holds the single manager that every property shares. It stays null until the
        /// ResourceManager getter first runs and is never reset afterwards, so the resource base
        /// name and assembly stay fixed for the life of the process.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// The culture passed to every GetString call. While it is null, ResourceManager falls back
        /// to the calling thread's CurrentUICulture, so different threads can get different
        /// languages. Once set, it applies to all threads, because the field is static.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// The constructor is internal and empty because every member is static. It keeps code
        /// outside this assembly from creating instances, and the attribute silences the analyzer
        /// warning that it has no callers.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Messages() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            // Every string property calls this getter, so it runs on each lookup. After the first
            // call it costs only a null check and a field read.
            get {
                // The first read builds the manager and later reads reuse it. The check and the
                // store are not locked, so two threads reading for the first time at once may each
                // build one. The field ends up holding whichever assignment ran last.
                if (object.Equals(null, resourceMan)) {
                    // The base name must match the name under which the resources are embedded in
                    // the assembly. If it does not match, lookups throw
                    // MissingManifestResourceException instead of returning text.
                    // GetTypeInfo().Assembly picks the assembly that contains this class, and
                    // culture-specific satellite assemblies are resolved relative to it.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BookItCore.AppLocalization.Messages", typeof(Messages).GetTypeInfo().Assembly);
                    // The manager is built in a local first, so the field is assigned in a single
                    // step once construction has finished.
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            // Returns the override exactly as stored, which is null until something sets it. It
            // does not report the thread culture that is actually used when the override is null.
            get {
                return resourceCulture;
            }
            // Example: setting Culture to fr-CA makes each later lookup try fr-CA, then fr, then
            // the neutral resources in the main assembly, and it returns the first entry that has
            // the key. Setting it back to null restores the per-thread CurrentUICulture. No
            // validation or locking is done, and strings that callers have already read keep the
            // language they were read in.
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Each property reads its entry again on every access instead of caching the text, so a
        /// Culture change takes effect on the very next read. ResourceManager keeps the resource
        /// sets it has loaded for each culture, so repeated reads do not reload them. The key
        /// passed to GetString is the property name itself. If a property is renamed without
        /// renaming its resource entry, the lookup returns null.
        /// </summary>
        public static string appt_addOns_title {
            get {
                return ResourceManager.GetString("appt_addOns_title", resourceCulture);
            }
        }
        
        public static string appt_admin_cancel_cancellationPeriod_prompt {
            get {
                return ResourceManager.GetString("appt_admin_cancel_cancellationPeriod_prompt", resourceCulture);
            }
        }
        
        public static string appt_allowApptSync_desc {
            get {
                return ResourceManager.GetString("appt_allowApptSync_desc", resourceCulture);
            }
        }
        
        public static string appt_allowApptSync_menu_desc {
            get {
                return ResourceManager.GetString("appt_allowApptSync_menu_desc", resourceCulture);
            }
        }
        
        public static string appt_allowApptSync_reallowCalAccess_prompt {
            get {
                return ResourceManager.GetString("appt_allowApptSync_reallowCalAccess_prompt", resourceCulture);
            }
        }
        
        public static string appt_appointment_reopened_success {
            get {
                return ResourceManager.GetString("appt_appointment_reopened_success", resourceCulture);
            }
        }
        
        public static string appt_approve_confirm {
            get {
                return ResourceManager.GetString("appt_approve_confirm", resourceCulture);
            }
        }
        
        public static string appt_approve_success {
            get {
                return ResourceManager.GetString("appt_approve_success", resourceCulture);
            }
        }
        
        public static string appt_apptDetailsEdited {
            get {
                return ResourceManager.GetString("appt_apptDetailsEdited", resourceCulture);
            }
        }
        
        public static string appt_book_paymentPrompt {
            get {
                return ResourceManager.GetString("appt_book_paymentPrompt", resourceCulture);
            }
        }
        
        public static string appt_bookFailed_noChargeInfo {
            get {
                return ResourceManager.GetString("appt_bookFailed_noChargeInfo", resourceCulture);
            }
        }
        
        public static string appt_bookingConsultation_prompt {
            get {
                return ResourceManager.GetString("appt_bookingConsultation_prompt", resourceCulture);
            }
        }
        
        public static string appt_callToCancelOrReschedule {
            get {
                return ResourceManager.GetString("appt_callToCancelOrReschedule", resourceCulture);
            }
        }
        
        public static string appt_cancel_prompt {
            get {
                return ResourceManager.GetString("appt_cancel_prompt", resourceCulture);
            }
        }
        
        public static string appt_cancelled_success {
            get {
                return ResourceManager.GetString("appt_cancelled_success", resourceCulture);
            }
        }
        
        public static string appt_client_error_paymentRequired {
            get {
                return ResourceManager.GetString("appt_client_error_paymentRequired", resourceCulture);
            }
        }
        
        public static string appt_closeAddService_prompt {
            get {
                return ResourceManager.GetString("appt_closeAddService_prompt", resourceCulture);
            }
        }
        
        public static string appt_closeBooking_prompt {
            get {
                return ResourceManager.GetString("appt_closeBooking_prompt", resourceCulture);
            }
        }
        
        public static string appt_closed_noShow {
            get {
                return ResourceManager.GetString("appt_closed_noShow", resourceCulture);
            }
        }
        
        public static string appt_closeNoShow_prompt {
            get {
                return ResourceManager.GetString("appt_closeNoShow_prompt", resourceCulture);
            }
        }
        
        public static string appt_closeRescheduling_prompt {
            get {
                return ResourceManager.GetString("appt_closeRescheduling_prompt", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property name and the key are spelled identically, as in every accessor here.
        /// Lookups are case-sensitive because IgnoreCase is left false, so the resource entry must
        /// have this exact spelling.
        /// </summary>
        public static string appt_comple_clientNotPaid {
            get {
                return ResourceManager.GetString("appt_comple_clientNotPaid", resourceCulture);
            }
        }
        
        public static string appt_complete_howClientPaid_prompt {
            get {
                return ResourceManager.GetString("appt_complete_howClientPaid_prompt", resourceCulture);
            }
        }
        
        public static string appt_complete_late {
            get {
                return ResourceManager.GetString("appt_complete_late", resourceCulture);
            }
        }
        
        public static string appt_complete_prompt {
            get {
                return ResourceManager.GetString("appt_complete_prompt", resourceCulture);
            }
        }
        
        public static string appt_complete_success {
            get {
                return ResourceManager.GetString("appt_complete_success", resourceCulture);
            }
        }
        
        public static string appt_confirmed_bookSuccess {
            get {
                return ResourceManager.GetString("appt_confirmed_bookSuccess", resourceCulture);
            }
        }
        
        public static string appt_couponUnredeemed {
            get {
                return ResourceManager.GetString("appt_couponUnredeemed", resourceCulture);
            }
        }
        
        public static string appt_discount_appliedCode {
            get {
                return ResourceManager.GetString("appt_discount_appliedCode", resourceCulture);
            }
        }
        
        public static string appt_discount_removeCode {
            get {
                return ResourceManager.GetString("appt_discount_removeCode", resourceCulture);
            }
        }
        
        public static string appt_discountApplied {
            get {
                return ResourceManager.GetString("appt_discountApplied", resourceCulture);
            }
        }
        
        public static string appt_edit_sentForApproval {
            get {
                return ResourceManager.GetString("appt_edit_sentForApproval", resourceCulture);
            }
        }
        
        public static string appt_extendQuote_prompt {
            get {
                return ResourceManager.GetString("appt_extendQuote_prompt", resourceCulture);
            }
        }
        
        public static string appt_noAvailability {
            get {
                return ResourceManager.GetString("appt_noAvailability", resourceCulture);
            }
        }
        
        public static string appt_noDiscountApplied {
            get {
                return ResourceManager.GetString("appt_noDiscountApplied", resourceCulture);
            }
        }
        
        public static string appt_noInAppConsultationItems {
            get {
                return ResourceManager.GetString("appt_noInAppConsultationItems", resourceCulture);
            }
        }
        
        public static string appt_noPendingItems {
            get {
                return ResourceManager.GetString("appt_noPendingItems", resourceCulture);
            }
        }
        
        public static string appt_noUpcomingItems {
            get {
                return ResourceManager.GetString("appt_noUpcomingItems", resourceCulture);
            }
        }
        
        public static string appt_payment_confirmUseCardOnFile {
            get {
                return ResourceManager.GetString("appt_payment_confirmUseCardOnFile", resourceCulture);
            }
        }
        
        public static string appt_payment_couldNotRetrieveCards {
            get {
                return ResourceManager.GetString("appt_payment_couldNotRetrieveCards", resourceCulture);
            }
        }
        
        public static string appt_payment_selectACardOnFile_prompt {
            get {
                return ResourceManager.GetString("appt_payment_selectACardOnFile_prompt", resourceCulture);
            }
        }
        
        /// <summary>
        /// appt_paymentRequired_booked and appt_paymentRequired_notBooked are two separate entries.
        /// Choosing between them is up to the caller, because this class holds no booking state.
        /// </summary>
        public static string appt_paymentRequired_booked {
            get {
                return ResourceManager.GetString("appt_paymentRequired_booked", resourceCulture);
            }
        }
        
        public static string appt_paymentRequired_notBooked {
            get {
                return ResourceManager.GetString("appt_paymentRequired_notBooked", resourceCulture);
            }
        }
        
        public static string appt_pleaseReviewEdited {
            get {
                return ResourceManager.GetString("appt_pleaseReviewEdited", resourceCulture);
            }
        }
        
        public static string appt_quoteIsNull_Instruction {
            get {
                return ResourceManager.GetString("appt_quoteIsNull_Instruction", resourceCulture);
            }
        }
        
        public static string appt_rate_commentsPrompt {
            get {
                return ResourceManager.GetString("appt_rate_commentsPrompt", resourceCulture);
            }
        }
        
        public static string appt_reject_confirm {
            get {
                return ResourceManager.GetString("appt_reject_confirm", resourceCulture);
            }
        }
        
        public static string appt_reject_success {
            get {
                return ResourceManager.GetString("appt_reject_success", resourceCulture);
            }
        }
        
        public static string appt_removeAddedSvc_prompt {
            get {
                return ResourceManager.GetString("appt_removeAddedSvc_prompt", resourceCulture);
            }
        }
        
        public static string appt_removeTimedAddOn_alert {
            get {
                return ResourceManager.GetString("appt_removeTimedAddOn_alert", resourceCulture);
            }
        }
        
        public static string appt_removeTimedAddOn_reselectDateAndTime {
            get {
                return ResourceManager.GetString("appt_removeTimedAddOn_reselectDateAndTime", resourceCulture);
            }
        }
        
        public static string appt_reopen_appt_prompt {
            get {
                return ResourceManager.GetString("appt_reopen_appt_prompt", resourceCulture);
            }
        }
        
        public static string appt_request_submitSuccess {
            get {
                return ResourceManager.GetString("appt_request_submitSuccess", resourceCulture);
            }
        }
        
        public static string appt_requests_noMessages {
            get {
                return ResourceManager.GetString("appt_requests_noMessages", resourceCulture);
            }
        }
        
        public static string appt_reschedule_requestSentSuccess {
            get {
                return ResourceManager.GetString("appt_reschedule_requestSentSuccess", resourceCulture);
            }
        }
        
        public static string appt_reselectAddOns_prompt {
            get {
                return ResourceManager.GetString("appt_reselectAddOns_prompt", resourceCulture);
            }
        }
        
        public static string appt_svcHasBeenRemoved {
            get {
                return ResourceManager.GetString("appt_svcHasBeenRemoved", resourceCulture);
            }
        }
        
        public static string appt_tip_prompt {
            get {
                return ResourceManager.GetString("appt_tip_prompt", resourceCulture);
            }
        }
        
        public static string appt_update_success {
            get {
                return ResourceManager.GetString("appt_update_success", resourceCulture);
            }
        }
        
        /// <summary>
        /// The class_ accessors follow the same pattern as the appt_ ones. Prefixes only group keys
        /// by name and carry no behaviour, since every property reaches the same manager with the
        /// same shared culture.
        /// </summary>
        public static string class_cancel_adminPrompt {
            get {
                return ResourceManager.GetString("class_cancel_adminPrompt", resourceCulture);
            }
        }
        
        public static string class_closeBooking_prompt {
            get {
                return ResourceManager.GetString("class_closeBooking_prompt", resourceCulture);
            }
        }
        
        public static string class_complete_pleaseConfirm {
            get {
                return ResourceManager.GetString("class_complete_pleaseConfirm", resourceCulture);
            }
        }
        
        public static string class_complete_pleaseConfirmWith {
            get {
                return ResourceManager.GetString("class_complete_pleaseConfirmWith", resourceCulture);
            }
        }
        
        public static string class_noClasses_date {
            get {
                return ResourceManager.GetString("class_noClasses_date", resourceCulture);
            }
        }
        
        public static string class_noClasses_location {
            get {
                return ResourceManager.GetString("class_noClasses_location", resourceCulture);
            }
        }
        
        public static string class_noClassesAvailable {
            get {
                return ResourceManager.GetString("class_noClassesAvailable", resourceCulture);
            }
        }
        
        public static string class_participants_completeStatusPrompt {
            get {
                return ResourceManager.GetString("class_participants_completeStatusPrompt", resourceCulture);
            }
        }
        
        public static string class_paymentRequired_booked {
            get {
                return ResourceManager.GetString("class_paymentRequired_booked", resourceCulture);
            }
        }
        
        /// <summary>
        /// If an entry exists in the neutral resources but not in the current culture's satellite,
        /// this returns the neutral text rather than null. Null comes back only when no culture in
        /// the fallback chain has the key.
        /// </summary>
        public static string cmpy_noBooking_class_prompt {
            get {
                return ResourceManager.GetString("cmpy_noBooking_class_prompt", resourceCulture);
            }
        }
        
        public static string cmpy_noBooking_prompt {
            get {
                return ResourceManager.GetString("cmpy_noBooking_prompt", resourceCulture);
            }
        }
        
        /// <summary>
        /// These properties take no parameters, so any placeholders that may appear in the text are
        /// not filled here. A caller that needs substitution must format the returned string
        /// itself.
        /// </summary>
        public static string common_allow_camera_storage_permission {
            get {
                return ResourceManager.GetString("common_allow_camera_storage_permission", resourceCulture);
            }
        }
        
        public static string common_connectionError_login {
            get {
                return ResourceManager.GetString("common_connectionError_login", resourceCulture);
            }
        }
        
        public static string common_connectionError_message {
            get {
                return ResourceManager.GetString("common_connectionError_message", resourceCulture);
            }
        }
        
        public static string common_error_relogin_credentials_not_matching {
            get {
                return ResourceManager.GetString("common_error_relogin_credentials_not_matching", resourceCulture);
            }
        }
        
        public static string common_noMessagesEntered {
            get {
                return ResourceManager.GetString("common_noMessagesEntered", resourceCulture);
            }
        }
        
        public static string common_paymentRequired_prompt {
            get {
                return ResourceManager.GetString("common_paymentRequired_prompt", resourceCulture);
            }
        }
        
        public static string common_pleaseTryAgainLater {
            get {
                return ResourceManager.GetString("common_pleaseTryAgainLater", resourceCulture);
            }
        }
        
        public static string common_pleaseWait {
            get {
                return ResourceManager.GetString("common_pleaseWait", resourceCulture);
            }
        }
        
        public static string common_pricing_noDiscounts {
            get {
                return ResourceManager.GetString("common_pricing_noDiscounts", resourceCulture);
            }
        }
        
        public static string common_pricing_youAreEligibleForDiscounts {
            get {
                return ResourceManager.GetString("common_pricing_youAreEligibleForDiscounts", resourceCulture);
            }
        }
        
        public static string common_sessionExpired {
            get {
                return ResourceManager.GetString("common_sessionExpired", resourceCulture);
            }
        }
        
        public static string common_version_updatePrompt {
            get {
                return ResourceManager.GetString("common_version_updatePrompt", resourceCulture);
            }
        }
        
        /// <summary>
        /// The reads are static and take no lock of their own. ResourceManager.GetString can be
        /// called from several threads at once, so these accessors work from background work as
        /// well as from the UI thread.
        /// </summary>
        public static string consult_closeConsultationRequest_prompt {
            get {
                return ResourceManager.GetString("consult_closeConsultationRequest_prompt", resourceCulture);
            }
        }
        
        public static string consult_incomplete_warning {
            get {
                return ResourceManager.GetString("consult_incomplete_warning", resourceCulture);
            }
        }
        
        public static string consult_submitted_successMessage {
            get {
                return ResourceManager.GetString("consult_submitted_successMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// The value comes from the culture in effect at read time, so keeping it in a long-lived
        /// field freezes that language. Reading the property again later picks up a changed
        /// Culture.
        /// </summary>
        public static string form_alert_incomplete_prompt {
            get {
                return ResourceManager.GetString("form_alert_incomplete_prompt", resourceCulture);
            }
        }
        
        public static string form_sent_to_client_blurb {
            get {
                return ResourceManager.GetString("form_sent_to_client_blurb", resourceCulture);
            }
        }
        
        /// <summary>
        /// A null from this accessor means the key is missing from every culture searched. Callers
        /// that concatenate or display the result then receive null, not an empty string.
        /// </summary>
        public static string history_noActivities {
            get {
                return ResourceManager.GetString("history_noActivities", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every other group, the package_ entries are looked up only when a property is read.
        /// Nothing is loaded for them when the class is first touched, because no static
        /// initializer creates the manager.
        /// </summary>
        public static string package_allRedeemed {
            get {
                return ResourceManager.GetString("package_allRedeemed", resourceCulture);
            }
        }
        
        public static string package_lastRedeemedItem {
            get {
                return ResourceManager.GetString("package_lastRedeemedItem", resourceCulture);
            }
        }
        
        public static string package_nothingRedeemed {
            get {
                return ResourceManager.GetString("package_nothingRedeemed", resourceCulture);
            }
        }
        
        public static string package_purchase_noPackages {
            get {
                return ResourceManager.GetString("package_purchase_noPackages", resourceCulture);
            }
        }
        
        public static string package_purchase_success_book_instructions {
            get {
                return ResourceManager.GetString("package_purchase_success_book_instructions", resourceCulture);
            }
        }
        
        public static string package_purchasePrompt {
            get {
                return ResourceManager.GetString("package_purchasePrompt", resourceCulture);
            }
        }
        
        public static string package_purchaseSuccess {
            get {
                return ResourceManager.GetString("package_purchaseSuccess", resourceCulture);
            }
        }
        
        public static string package_redeem_choosePackage {
            get {
                return ResourceManager.GetString("package_redeem_choosePackage", resourceCulture);
            }
        }
        
        public static string package_redeem_success {
            get {
                return ResourceManager.GetString("package_redeem_success", resourceCulture);
            }
        }
        
        public static string package_redeem_unavailableForApptDate {
            get {
                return ResourceManager.GetString("package_redeem_unavailableForApptDate", resourceCulture);
            }
        }
        
        public static string package_selectLocationPrompt {
            get {
                return ResourceManager.GetString("package_selectLocationPrompt", resourceCulture);
            }
        }
        
        public static string package_unredeem_success {
            get {
                return ResourceManager.GetString("package_unredeem_success", resourceCulture);
            }
        }
        
        /// <summary>
        /// resourceCulture is passed straight through, so a null culture reaches GetString as null,
        /// which treats it as the thread's CurrentUICulture. No accessor substitutes a default
        /// culture of its own.
        /// </summary>
        public static string pay_paymentMethodRequired {
            get {
                return ResourceManager.GetString("pay_paymentMethodRequired", resourceCulture);
            }
        }
        
        public static string pay_transactionCouldNotComplete {
            get {
                return ResourceManager.GetString("pay_transactionCouldNotComplete", resourceCulture);
            }
        }
        
        /// <summary>
        /// The name is used as it stands as the key. The accessor adds no error handling, so any
        /// exception raised while loading resources reaches the caller that reads this property.
        /// </summary>
        public static string paypal_couldNotConnect {
            get {
                return ResourceManager.GetString("paypal_couldNotConnect", resourceCulture);
            }
        }
        
        /// <summary>
        /// pckg_ and package_ are separate prefixes with separate keys. This entry is not an alias
        /// for package_lastRedeemedItem, and each one resolves independently.
        /// </summary>
        public static string pckg_lastRedeemedOn {
            get {
                return ResourceManager.GetString("pckg_lastRedeemedOn", resourceCulture);
            }
        }
        
        /// <summary>
        /// The post_ accessors share the same culture field as everything else. If Culture changes
        /// between reading post_purchase_prompt and post_purchase_success, the two texts can come
        /// back in different languages.
        /// </summary>
        public static string post_availableForPurchase {
            get {
                return ResourceManager.GetString("post_availableForPurchase", resourceCulture);
            }
        }
        
        public static string post_purchase_oneTimePrice {
            get {
                return ResourceManager.GetString("post_purchase_oneTimePrice", resourceCulture);
            }
        }
        
        public static string post_purchase_prompt {
            get {
                return ResourceManager.GetString("post_purchase_prompt", resourceCulture);
            }
        }
        
        public static string post_purchase_success {
            get {
                return ResourceManager.GetString("post_purchase_success", resourceCulture);
            }
        }
        
        /// <summary>
        /// Adding a message means adding an entry to the resources and an accessor with the same
        /// name. An accessor whose key has no entry still compiles and only shows up as a null at
        /// run time.
        /// </summary>
        public static string quote_extended_success {
            get {
                return ResourceManager.GetString("quote_extended_success", resourceCulture);
            }
        }
        
        public static string quote_failedToExtendItems_error {
            get {
                return ResourceManager.GetString("quote_failedToExtendItems_error", resourceCulture);
            }
        }
        
        /// <summary>
        /// Repeated reads return text from the resource set that is already loaded, so calling this
        /// in a loop or a binding costs a lookup in memory rather than a fresh load.
        /// </summary>
        public static string substatus_admin_checkIn_success {
            get {
                return ResourceManager.GetString("substatus_admin_checkIn_success", resourceCulture);
            }
        }
        
        /// <summary>
        /// svc_addedToFavorites and svc_removeFromFavorites are independent entries. A culture can
        /// supply one while the other falls back to neutral text, so the pair can show in mixed
        /// languages when a translation is incomplete.
        /// </summary>
        public static string svc_addedToFavorites {
            get {
                return ResourceManager.GetString("svc_addedToFavorites", resourceCulture);
            }
        }
        
        public static string svc_removeFromFavorites {
            get {
                return ResourceManager.GetString("svc_removeFromFavorites", resourceCulture);
            }
        }
        
        /// <summary>
        /// user_ and usr_ are distinct prefixes in the key names, and each key must be referenced
        /// with the exact prefix used here.
        /// </summary>
        public static string user_forms_noFormsYet {
            get {
                return ResourceManager.GetString("user_forms_noFormsYet", resourceCulture);
            }
        }
        
        /// <summary>
        /// msg1, msg2 and msg3 are three separate keys, each read on its own. The class does not
        /// join them, so any combining is left to the caller, and each one can fall back to a
        /// different culture if a translation lacks it.
        /// </summary>
        public static string user_staffNotBookableAsSelf_msg1 {
            get {
                return ResourceManager.GetString("user_staffNotBookableAsSelf_msg1", resourceCulture);
            }
        }
        
        public static string user_staffNotBookableAsSelf_msg2 {
            get {
                return ResourceManager.GetString("user_staffNotBookableAsSelf_msg2", resourceCulture);
            }
        }
        
        public static string user_staffNotBookableAsSelf_msg3 {
            get {
                return ResourceManager.GetString("user_staffNotBookableAsSelf_msg3", resourceCulture);
            }
        }
        
        /// <summary>
        /// The usr_ accessors end the list, and the class declares no members after them. The full
        /// set of messages callers can reach is exactly the properties declared in this class.
        /// </summary>
        public static string usr_activate_enterCodePrompt {
            get {
                return ResourceManager.GetString("usr_activate_enterCodePrompt", resourceCulture);
            }
        }
        
        public static string usr_enterBusinessId_prompt {
            get {
                return ResourceManager.GetString("usr_enterBusinessId_prompt", resourceCulture);
            }
        }
        
        public static string usr_existingAccount_prompt {
            get {
                return ResourceManager.GetString("usr_existingAccount_prompt", resourceCulture);
            }
        }
        
        public static string usr_logout_all_generic_prompt {
            get {
                return ResourceManager.GetString("usr_logout_all_generic_prompt", resourceCulture);
            }
        }
        
        public static string usr_logout_prompt {
            get {
                return ResourceManager.GetString("usr_logout_prompt", resourceCulture);
            }
        }
        
        public static string usr_register_enterBusiness_invalidError {
            get {
                return ResourceManager.GetString("usr_register_enterBusiness_invalidError", resourceCulture);
            }
        }
        
        public static string usr_register_invalidEmail {
            get {
                return ResourceManager.GetString("usr_register_invalidEmail", resourceCulture);
            }
        }
        
        public static string usr_register_mustAgreeToTerms {
            get {
                return ResourceManager.GetString("usr_register_mustAgreeToTerms", resourceCulture);
            }
        }
        
        public static string usr_register_passwordsDontMatch {
            get {
                return ResourceManager.GetString("usr_register_passwordsDontMatch", resourceCulture);
            }
        }
        
        public static string usr_resetPassword_emailAdminPrompt {
            get {
                return ResourceManager.GetString("usr_resetPassword_emailAdminPrompt", resourceCulture);
            }
        }
        
        public static string usr_resetPassword_linkAccount {
            get {
                return ResourceManager.GetString("usr_resetPassword_linkAccount", resourceCulture);
            }
        }
        
        public static string usr_resetPassword_sent {
            get {
                return ResourceManager.GetString("usr_resetPassword_sent", resourceCulture);
            }
        }
    }
}
