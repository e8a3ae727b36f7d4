/*
 * Exposes every localized UI string as a static property. Each getter passes its fixed key and the
 * shared resourceCulture to one lazily created ResourceManager, which reads the Labels resources
 * embedded in this assembly. Culture is the only state callers change: setting it redirects every
 * later lookup, while null leaves the choice to the calling thread's CurrentUICulture. A lookup
 * falls back from the chosen culture through its parents to the neutral resources and yields null
 * for a key found nowhere. The attributes mark the class as generated from the resource file, so
 * key and property changes belong in that file.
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
    public class Labels {
        
        /// <summary>
        /// Created on first use by the ResourceManager getter and kept for the life of the process;
        /// every property reads through it.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// One value shared by all threads; while it is null, lookups use each calling thread's
        /// CurrentUICulture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        /// <summary>
        /// The constructor is internal and empty because every member is static; the attribute only
        /// silences the analyzer rule about uncalled private code.
        /// </summary>
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Labels() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            // Initialisation takes no lock: two threads racing here may each build a manager and
            // the last one stored is kept, but both use the same base name and assembly, so
            // lookups agree.
            get {
                // object.Equals(null, field) is true only while the field is unset, so the manager
                // is built on the first lookup and reused afterwards.
                if (object.Equals(null, resourceMan)) {
                    // The base name must equal the embedded resource's manifest name; if it does
                    // not, the first GetString throws MissingManifestResourceException. The
                    // assembly is reached through TypeInfo from the imported System.Reflection.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BookItCore.AppLocalization.Labels", typeof(Labels).GetTypeInfo().Assembly);
                    // Assigning through a local means the shared field only ever holds a fully
                    // constructed manager.
                    resourceMan = temp;
                }
                // Every later call returns this same instance, which also keeps the manager's
                // per-culture resource sets cached.
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            // Returns whatever was last set, which is null until a caller assigns a culture.
            get {
                return resourceCulture;
            }
            // Not tied to a thread: a value set here applies to lookups from every thread, and
            // strings read earlier keep the language they were fetched in.
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// First of the appt_ keys; like every property below, it performs a fresh lookup on each
        /// read using the key literal and the current resourceCulture.
        /// </summary>
        public static string appt_accept {
            get {
                // GetString returns null rather than throwing when no resource set holds the key,
                // so callers may receive null here.
                return ResourceManager.GetString("appt_accept", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key literal, not the property name, is what the resource file must contain; renaming
        /// the property alone leaves the lookup working.
        /// </summary>
        public static string appt_addService {
            get {
                return ResourceManager.GetString("appt_addService", resourceCulture);
            }
        }
        
        /// <summary>
        /// Kept apart from appt_setTip, appt_leaveATip and common_tip, so each can carry different
        /// text.
        /// </summary>
        public static string appt_addTip {
            get {
                return ResourceManager.GetString("appt_addTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// If the current culture lacks this key, ResourceManager tries the parent culture and then
        /// the neutral resources before giving up.
        /// </summary>
        public static string appt_aftercare {
            get {
                return ResourceManager.GetString("appt_aftercare", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resolved per read, so a Culture change made between two reads gives two different
        /// strings.
        /// </summary>
        public static string appt_allowApptSync {
            get {
                return ResourceManager.GetString("appt_allowApptSync", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from appt_chooseResource; each is resolved against its own resource entry.
        /// </summary>
        public static string appt_anyResource {
            get {
                return ResourceManager.GetString("appt_anyResource", resourceCulture);
            }
        }
        
        /// <summary>
        /// A string the caller has already stored is not updated by a later Culture change; only
        /// new reads see the new language.
        /// </summary>
        public static string appt_appointmentDetails {
            get {
                return ResourceManager.GetString("appt_appointmentDetails", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from menu_myAppointments, which is looked up under its own key.
        /// </summary>
        public static string appt_appointments {
            get {
                return ResourceManager.GetString("appt_appointments", resourceCulture);
            }
        }
        
        /// <summary>
        /// Unrelated entry to appt_status_pendingApproval; editing the text of one key never
        /// changes the other.
        /// </summary>
        public static string appt_awaitingClientApproval {
            get {
                return ResourceManager.GetString("appt_awaitingClientApproval", resourceCulture);
            }
        }
        
        /// <summary>
        /// Kept apart from appt_bookApptBtn, appt_bookAgain and class_bookClass, each with its own
        /// key.
        /// </summary>
        public static string appt_book {
            get {
                return ResourceManager.GetString("appt_book", resourceCulture);
            }
        }
        
        /// <summary>
        /// Key matching is case-sensitive under the default ResourceManager settings, so the
        /// resource entry must be spelled appt_bookAgain exactly.
        /// </summary>
        public static string appt_bookAgain {
            get {
                return ResourceManager.GetString("appt_bookAgain", resourceCulture);
            }
        }
        
        /// <summary>
        /// The lower-case p in bookAndpay is part of the key; the _deposit variant below is a
        /// separate entry.
        /// </summary>
        public static string appt_bookAndpay {
            get {
                return ResourceManager.GetString("appt_bookAndpay", resourceCulture);
            }
        }
        
        /// <summary>
        /// Holds its own text; this getter inserts no amount or deposit value into it.
        /// </summary>
        public static string appt_bookAndpay_deposit {
            get {
                return ResourceManager.GetString("appt_bookAndpay_deposit", resourceCulture);
            }
        }
        
        /// <summary>
        /// Read independently of appt_book, so both can appear on the same screen with different
        /// wording.
        /// </summary>
        public static string appt_bookApptBtn {
            get {
                return ResourceManager.GetString("appt_bookApptBtn", resourceCulture);
            }
        }
        
        /// <summary>
        /// Uses resourceCulture as it stands at the moment of the read, not as it was when the
        /// class was first touched.
        /// </summary>
        public static string appt_bookingConsultation {
            get {
                return ResourceManager.GetString("appt_bookingConsultation", resourceCulture);
            }
        }
        
        /// <summary>
        /// Three cancel strings exist under distinct keys: this one, common_cancel and
        /// common_cancelBtn.
        /// </summary>
        public static string appt_cancel {
            get {
                return ResourceManager.GetString("appt_cancel", resourceCulture);
            }
        }
        
        /// <summary>
        /// A long key with several underscores is still one flat resource name; the underscores
        /// imply no nesting in the lookup.
        /// </summary>
        public static string appt_cancellationPeriod_penalty_title {
            get {
                return ResourceManager.GetString("appt_cancellationPeriod_penalty_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// Paired in name with the penalty title above but stored and fetched as an unrelated
        /// entry.
        /// </summary>
        public static string appt_cancellationPolicy_title {
            get {
                return ResourceManager.GetString("appt_cancellationPolicy_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// The capital C is part of the key; an entry named appt_chooseAddOns would not be found
        /// and this getter would return null.
        /// </summary>
        public static string appt_ChooseAddOns {
            get {
                return ResourceManager.GetString("appt_ChooseAddOns", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resolved separately from appt_anyResource even though the two names sit together.
        /// </summary>
        public static string appt_chooseResource {
            get {
                return ResourceManager.GetString("appt_chooseResource", resourceCulture);
            }
        }
        
        /// <summary>
        /// One of several close keys, alongside appt_closeBooking, appt_closeRescheduling and
        /// class_closeBooking, each looked up on its own.
        /// </summary>
        public static string appt_closeAddService {
            get {
                return ResourceManager.GetString("appt_closeAddService", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of consult_ keys such as consult_Consultations, which use a different prefix
        /// and entries.
        /// </summary>
        public static string appt_consultOption {
            get {
                return ResourceManager.GetString("appt_consultOption", resourceCulture);
            }
        }
        
        /// <summary>
        /// Its position among the close keys does not matter: lookup is by name, never by order in
        /// the class or resource file.
        /// </summary>
        public static string appt_inApp_consultRequired {
            get {
                return ResourceManager.GetString("appt_inApp_consultRequired", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up separately from appt_inApp_consultRequired despite the shared inApp fragment.
        /// </summary>
        public static string appt_inAppBtn {
            get {
                return ResourceManager.GetString("appt_inAppBtn", resourceCulture);
            }
        }
        
        /// <summary>
        /// A different entry from class_closeBooking; translating one leaves the other unchanged.
        /// </summary>
        public static string appt_closeBooking {
            get {
                return ResourceManager.GetString("appt_closeBooking", resourceCulture);
            }
        }
        
        /// <summary>
        /// Fetched on every access, so a language switch takes effect the next time this property
        /// is read.
        /// </summary>
        public static string appt_closeRescheduling {
            get {
                return ResourceManager.GetString("appt_closeRescheduling", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns only the fixed text; the getter checks no payment state.
        /// </summary>
        public static string appt_complete_clientNotPaid {
            get {
                return ResourceManager.GetString("appt_complete_clientNotPaid", resourceCulture);
            }
        }
        
        /// <summary>
        /// Grouped by its appt_complete_ prefix with appt_complete_clientNotPaid, but the two are
        /// unrelated entries.
        /// </summary>
        public static string appt_complete_nevermind {
            get {
                return ResourceManager.GetString("appt_complete_nevermind", resourceCulture);
            }
        }
        
        /// <summary>
        /// The outcome strings quote_extended and quote_cannotExtend live under the quote_ prefix
        /// and are fetched separately.
        /// </summary>
        public static string appt_extendQuote_extend {
            get {
                return ResourceManager.GetString("appt_extendQuote_extend", resourceCulture);
            }
        }
        
        /// <summary>
        /// Shares the appt_extendQuote_ prefix with appt_extendQuote_extend; each still needs its
        /// own entry in every translated resource file or falls back to the neutral text.
        /// </summary>
        public static string appt_extendQuote_noCloseBooking {
            get {
                return ResourceManager.GetString("appt_extendQuote_noCloseBooking", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from form_forms and menu_myForms; all three resolve against different keys.
        /// </summary>
        public static string appt_form {
            get {
                return ResourceManager.GetString("appt_form", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from menu_history, so the menu and appointment views can use different words.
        /// </summary>
        public static string appt_history {
            get {
                return ResourceManager.GetString("appt_history", resourceCulture);
            }
        }
        
        /// <summary>
        /// Compare appt_addTip and appt_setTip: three tip actions, three independent entries.
        /// </summary>
        public static string appt_leaveATip {
            get {
                return ResourceManager.GetString("appt_leaveATip", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resolved on demand with no caching of the string itself in this class.
        /// </summary>
        public static string appt_leaveFeedback {
            get {
                return ResourceManager.GetString("appt_leaveFeedback", resourceCulture);
            }
        }
        
        /// <summary>
        /// Unrelated to common_countNoShow and class_countNoShow, which are separate keys.
        /// </summary>
        public static string appt_noShow {
            get {
                return ResourceManager.GetString("appt_noShow", resourceCulture);
            }
        }
        
        /// <summary>
        /// First of the appt_payment_ group; appt_payment_selectACardOnFile is a different entry
        /// despite the shared cardOnFile fragment.
        /// </summary>
        public static string appt_payment_cardOnFile {
            get {
                return ResourceManager.GetString("appt_payment_cardOnFile", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns a label only; no payment method is selected or validated by this getter.
        /// </summary>
        public static string appt_payment_cash {
            get {
                return ResourceManager.GetString("appt_payment_cash", resourceCulture);
            }
        }
        
        /// <summary>
        /// A missing translation for this key falls back to the neutral resource rather than
        /// failing.
        /// </summary>
        public static string appt_payment_clientPaidElsewhere {
            get {
                return ResourceManager.GetString("appt_payment_clientPaidElsewhere", resourceCulture);
            }
        }
        
        /// <summary>
        /// Kept separate from common_pay and pay_ keys, which live under other prefixes.
        /// </summary>
        public static string appt_payment_payApp {
            get {
                return ResourceManager.GetString("appt_payment_payApp", resourceCulture);
            }
        }
        
        /// <summary>
        /// The capital A in selectACardOnFile is part of the key and must match the resource entry.
        /// </summary>
        public static string appt_payment_selectACardOnFile {
            get {
                return ResourceManager.GetString("appt_payment_selectACardOnFile", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from appt_paymentNotProcessed and pay_paymentFailed; each failure text has its
        /// own key.
        /// </summary>
        public static string appt_paymentNotAuthorized {
            get {
                return ResourceManager.GetString("appt_paymentNotAuthorized", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resolved independently of appt_paymentNotAuthorized above.
        /// </summary>
        public static string appt_paymentNotProcessed {
            get {
                return ResourceManager.GetString("appt_paymentNotProcessed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Unrelated to common_preparingToSend, which has its own entry.
        /// </summary>
        public static string appt_preparingToBook {
            get {
                return ResourceManager.GetString("appt_preparingToBook", resourceCulture);
            }
        }
        
        /// <summary>
        /// The upper-case IS is part of the key and must appear the same way in the resource file.
        /// </summary>
        public static string appt_quoteISNull {
            get {
                return ResourceManager.GetString("appt_quoteISNull", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_howDidItGo, so the rating prompt and the question can differ.
        /// </summary>
        public static string appt_rateAppointment {
            get {
                return ResourceManager.GetString("appt_rateAppointment", resourceCulture);
            }
        }
        
        /// <summary>
        /// Verb form, stored apart from appt_rejected and appt_status_rejected.
        /// </summary>
        public static string appt_reject {
            get {
                return ResourceManager.GetString("appt_reject", resourceCulture);
            }
        }
        
        /// <summary>
        /// A different key from appt_status_rejected and consult_status_rejected; all three resolve
        /// on their own.
        /// </summary>
        public static string appt_rejected {
            get {
                return ResourceManager.GetString("appt_rejected", resourceCulture);
            }
        }
        
        /// <summary>
        /// Note the capital O in AddOn; the similarly named key two properties down uses a
        /// different case.
        /// </summary>
        public static string appt_removeAddOn {
            get {
                return ResourceManager.GetString("appt_removeAddOn", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key ends in Addon with a lower-case o, unlike appt_removeAddOn above; each must
        /// match its own entry exactly.
        /// </summary>
        public static string appt_removedAddon {
            get {
                return ResourceManager.GetString("appt_removedAddon", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of common_remove, which is the generic remove label.
        /// </summary>
        public static string appt_removeService {
            get {
                return ResourceManager.GetString("appt_removeService", resourceCulture);
            }
        }
        
        /// <summary>
        /// Mixed naming inside the key is irrelevant to lookup; only the exact string matters.
        /// </summary>
        public static string appt_reopen_appt {
            get {
                return ResourceManager.GetString("appt_reopen_appt", resourceCulture);
            }
        }
        
        /// <summary>
        /// Plural entry kept apart from common_request.
        /// </summary>
        public static string appt_requests {
            get {
                return ResourceManager.GetString("appt_requests", resourceCulture);
            }
        }
        
        /// <summary>
        /// Related by name to appt_reselectAddOns but stored separately.
        /// </summary>
        public static string appt_requireReselectAvailability {
            get {
                return ResourceManager.GetString("appt_requireReselectAvailability", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_reschedule, which is the generic action label.
        /// </summary>
        public static string appt_rescheduleRequest {
            get {
                return ResourceManager.GetString("appt_rescheduleRequest", resourceCulture);
            }
        }
        
        /// <summary>
        /// Fetched under its own key even though it shares the reselect wording with
        /// appt_requireReselectAvailability.
        /// </summary>
        public static string appt_reselectAddOns {
            get {
                return ResourceManager.GetString("appt_reselectAddOns", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns only the fixed word; this getter makes no date calculation.
        /// </summary>
        public static string appt_section_today {
            get {
                return ResourceManager.GetString("appt_section_today", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like appt_section_today, a plain label with no date logic behind it.
        /// </summary>
        public static string appt_section_tomorrow {
            get {
                return ResourceManager.GetString("appt_section_tomorrow", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_sessionExpired; both keys must exist to cover both places they are
        /// read.
        /// </summary>
        public static string appt_sessionExpired {
            get {
                return ResourceManager.GetString("appt_sessionExpired", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of appt_addTip and appt_tipAmount.
        /// </summary>
        public static string appt_setTip {
            get {
                return ResourceManager.GetString("appt_setTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// First of five appt_status_ entries; the getters return text only and map no status
        /// values.
        /// </summary>
        public static string appt_status_cancelled {
            get {
                return ResourceManager.GetString("appt_status_cancelled", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from class_completed and common_complete.
        /// </summary>
        public static string appt_status_completed {
            get {
                return ResourceManager.GetString("appt_status_completed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Unrelated to common_paymentRequired, which is a separate key.
        /// </summary>
        public static string appt_status_paymentRequired {
            get {
                return ResourceManager.GetString("appt_status_paymentRequired", resourceCulture);
            }
        }
        
        /// <summary>
        /// Kept apart from consult_status_pending under the consult_ prefix.
        /// </summary>
        public static string appt_status_pendingApproval {
            get {
                return ResourceManager.GetString("appt_status_pendingApproval", resourceCulture);
            }
        }
        
        /// <summary>
        /// Third of the rejected strings, alongside appt_rejected and consult_status_rejected.
        /// </summary>
        public static string appt_status_rejected {
            get {
                return ResourceManager.GetString("appt_status_rejected", resourceCulture);
            }
        }
        
        /// <summary>
        /// Paired with appt_submitAndPay_deposit; this getter decides nothing about deposits.
        /// </summary>
        public static string appt_submitAndPay {
            get {
                return ResourceManager.GetString("appt_submitAndPay", resourceCulture);
            }
        }
        
        /// <summary>
        /// Its own entry; missing translations fall back to the neutral resource text.
        /// </summary>
        public static string appt_submitAndPay_deposit {
            get {
                return ResourceManager.GetString("appt_submitAndPay_deposit", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_submit and common_submitBtn.
        /// </summary>
        public static string appt_submitRequest {
            get {
                return ResourceManager.GetString("appt_submitRequest", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns the label alone; the getter supplies no amount.
        /// </summary>
        public static string appt_tipAmount {
            get {
                return ResourceManager.GetString("appt_tipAmount", resourceCulture);
            }
        }
        
        /// <summary>
        /// Read fresh each time, so retry screens reflect the current Culture.
        /// </summary>
        public static string appt_unableToBook {
            get {
                return ResourceManager.GetString("appt_unableToBook", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of usr_profile_updateSuccess and other update texts.
        /// </summary>
        public static string appt_updateAppointment {
            get {
                return ResourceManager.GetString("appt_updateAppointment", resourceCulture);
            }
        }
        
        /// <summary>
        /// One of four question-word keys (what, when, where, who) read independently.
        /// </summary>
        public static string appt_what {
            get {
                return ResourceManager.GetString("appt_what", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resolved on its own even though it sits beside appt_what.
        /// </summary>
        public static string appt_when {
            get {
                return ResourceManager.GetString("appt_when", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_location and common_locationLabel.
        /// </summary>
        public static string appt_where {
            get {
                return ResourceManager.GetString("appt_where", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last of the question-word keys; like the others, a plain fixed label.
        /// </summary>
        public static string appt_who {
            get {
                return ResourceManager.GetString("appt_who", resourceCulture);
            }
        }
        
        /// <summary>
        /// First of the appt_wizard_ step titles; only texts are held here, not any step order.
        /// </summary>
        public static string appt_wizard_bookAppointment {
            get {
                return ResourceManager.GetString("appt_wizard_bookAppointment", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from menu_categories, which is looked up under its own key.
        /// </summary>
        public static string appt_wizard_chooseCategory {
            get {
                return ResourceManager.GetString("appt_wizard_chooseCategory", resourceCulture);
            }
        }
        
        /// <summary>
        /// A label only; no date or time value is inserted.
        /// </summary>
        public static string appt_wizard_chooseDateTime {
            get {
                return ResourceManager.GetString("appt_wizard_chooseDateTime", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_allLocations and common_location.
        /// </summary>
        public static string appt_wizard_chooseLocation {
            get {
                return ResourceManager.GetString("appt_wizard_chooseLocation", resourceCulture);
            }
        }
        
        /// <summary>
        /// Unrelated to menu_services and svc_ keys.
        /// </summary>
        public static string appt_wizard_chooseService {
            get {
                return ResourceManager.GetString("appt_wizard_chooseService", resourceCulture);
            }
        }
        
        /// <summary>
        /// No total is inserted here; the returned text is exactly the resource entry.
        /// </summary>
        public static string appt_yourAppointmentWasTotal {
            get {
                return ResourceManager.GetString("appt_yourAppointmentWasTotal", resourceCulture);
            }
        }
        
        /// <summary>
        /// class_ keys start here; several mirror appt_ or common_ names but are separate entries.
        /// </summary>
        public static string class_bookClass {
            get {
                return ResourceManager.GetString("class_bookClass", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of appt_book and class_bookClass above.
        /// </summary>
        public static string class_booked {
            get {
                return ResourceManager.GetString("class_booked", resourceCulture);
            }
        }
        
        /// <summary>
        /// Action wording, stored apart from class_cancelledClass and class_classIsCancelled.
        /// </summary>
        public static string class_cancelClass {
            get {
                return ResourceManager.GetString("class_cancelClass", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from class_classIsCancelled, which is a different key.
        /// </summary>
        public static string class_cancelledClass {
            get {
                return ResourceManager.GetString("class_cancelledClass", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resolved like every other label; if no culture has it, the result is null.
        /// </summary>
        public static string class_class {
            get {
                return ResourceManager.GetString("class_class", resourceCulture);
            }
        }
        
        /// <summary>
        /// Stands apart from the cancelled texts above despite similar naming.
        /// </summary>
        public static string class_classIsCancelled {
            get {
                return ResourceManager.GetString("class_classIsCancelled", resourceCulture);
            }
        }
        
        /// <summary>
        /// Not shared with appt_closeBooking; each booking flow reads its own key.
        /// </summary>
        public static string class_closeBooking {
            get {
                return ResourceManager.GetString("class_closeBooking", resourceCulture);
            }
        }
        
        /// <summary>
        /// The action label; class_completed and class_completedClass are other entries.
        /// </summary>
        public static string class_completeClass {
            get {
                return ResourceManager.GetString("class_completeClass", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from appt_status_completed and common_complete.
        /// </summary>
        public static string class_completed {
            get {
                return ResourceManager.GetString("class_completed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Third completed string in this group, still its own key.
        /// </summary>
        public static string class_completedClass {
            get {
                return ResourceManager.GetString("class_completedClass", resourceCulture);
            }
        }
        
        /// <summary>
        /// Duplicates the name of common_countLate under a different prefix; translating one leaves
        /// the other unchanged.
        /// </summary>
        public static string class_countLate {
            get {
                return ResourceManager.GetString("class_countLate", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_countNoShow and appt_noShow; the getter inserts no count.
        /// </summary>
        public static string class_countNoShow {
            get {
                return ResourceManager.GetString("class_countNoShow", resourceCulture);
            }
        }
        
        /// <summary>
        /// Kept apart from common_late despite the identical suffix.
        /// </summary>
        public static string class_late {
            get {
                return ResourceManager.GetString("class_late", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from class_onWaitlist and class_waitlist.
        /// </summary>
        public static string class_leaveWaitlistBtn {
            get {
                return ResourceManager.GetString("class_leaveWaitlistBtn", resourceCulture);
            }
        }
        
        /// <summary>
        /// A plain label; the getter does no loading itself.
        /// </summary>
        public static string class_loadingClasses {
            get {
                return ResourceManager.GetString("class_loadingClasses", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resolved separately from class_waitlist.
        /// </summary>
        public static string class_onWaitlist {
            get {
                return ResourceManager.GetString("class_onWaitlist", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns text only; no participant count is attached.
        /// </summary>
        public static string class_participants {
            get {
                return ResourceManager.GetString("class_participants", resourceCulture);
            }
        }
        
        /// <summary>
        /// The third waitlist entry, with its own key.
        /// </summary>
        public static string class_waitlist {
            get {
                return ResourceManager.GetString("class_waitlist", resourceCulture);
            }
        }
        
        /// <summary>
        /// The common_ group begins; these names are shared across screens, but each getter still
        /// does its own lookup per read.
        /// </summary>
        public static string common_add {
            get {
                return ResourceManager.GetString("common_add", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up on each access; no value is cached in this class.
        /// </summary>
        public static string common_additionalComments {
            get {
                return ResourceManager.GetString("common_additionalComments", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_add; both keys must exist in each translation or fall back to
        /// neutral text.
        /// </summary>
        public static string common_addMore {
            get {
                return ResourceManager.GetString("common_addMore", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_iAgreeToThe, which is a different phrase key.
        /// </summary>
        public static string common_agree {
            get {
                return ResourceManager.GetString("common_agree", resourceCulture);
            }
        }
        
        /// <summary>
        /// Kept apart from common_location and appt_wizard_chooseLocation.
        /// </summary>
        public static string common_allLocations {
            get {
                return ResourceManager.GetString("common_allLocations", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of section labels such as appt_section_today.
        /// </summary>
        public static string common_allUpcoming {
            get {
                return ResourceManager.GetString("common_allUpcoming", resourceCulture);
            }
        }
        
        /// <summary>
        /// Fetched under its own key; fallback rules are the same as for every other label.
        /// </summary>
        public static string common_almostDone {
            get {
                return ResourceManager.GetString("common_almostDone", resourceCulture);
            }
        }
        
        /// <summary>
        /// A fixed question label; the getter performs no confirmation.
        /// </summary>
        public static string common_areYouSure {
            get {
                return ResourceManager.GetString("common_areYouSure", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_invalidBusinessId and common_businessName.
        /// </summary>
        public static string common_businessId {
            get {
                return ResourceManager.GetString("common_businessId", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resolved independently of common_businessId.
        /// </summary>
        public static string common_businessName {
            get {
                return ResourceManager.GetString("common_businessName", resourceCulture);
            }
        }
        
        /// <summary>
        /// One of two common cancel keys; common_cancelBtn below is a separate entry.
        /// </summary>
        public static string common_cancel {
            get {
                return ResourceManager.GetString("common_cancel", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_cancel and appt_cancel; all three must be kept in the resource
        /// file.
        /// </summary>
        public static string common_cancelBtn {
            get {
                return ResourceManager.GetString("common_cancelBtn", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up fresh per read.
        /// </summary>
        public static string common_chat {
            get {
                return ResourceManager.GetString("common_chat", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of the many close-prefixed keys under appt_ and class_.
        /// </summary>
        public static string common_close {
            get {
                return ResourceManager.GetString("common_close", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from appt_status_completed and class_completed.
        /// </summary>
        public static string common_complete {
            get {
                return ResourceManager.GetString("common_complete", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of common_ok and common_yes.
        /// </summary>
        public static string common_confirmBtn {
            get {
                return ResourceManager.GetString("common_confirmBtn", resourceCulture);
            }
        }
        
        /// <summary>
        /// Stands apart from common_purchase and common_Purchased.
        /// </summary>
        public static string common_confirmPurchase {
            get {
                return ResourceManager.GetString("common_confirmPurchase", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_requestFailed and common_error.
        /// </summary>
        public static string common_connectionError {
            get {
                return ResourceManager.GetString("common_connectionError", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns text only; the getter does not touch the camera.
        /// </summary>
        public static string common_could_not_start_camera {
            get {
                return ResourceManager.GetString("common_could_not_start_camera", resourceCulture);
            }
        }
        
        /// <summary>
        /// Same suffix as class_countLate but a separate key with its own translation.
        /// </summary>
        public static string common_countLate {
            get {
                return ResourceManager.GetString("common_countLate", resourceCulture);
            }
        }
        
        /// <summary>
        /// Kept apart from class_countNoShow and appt_noShow; no count is inserted.
        /// </summary>
        public static string common_countNoShow {
            get {
                return ResourceManager.GetString("common_countNoShow", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter returns the raw resource text; filling any placeholders it contains is the
        /// caller's job.
        /// </summary>
        public static string common_days_format {
            get {
                return ResourceManager.GetString("common_days_format", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of appt_appointmentDetails.
        /// </summary>
        public static string common_details {
            get {
                return ResourceManager.GetString("common_details", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_complete and common_submitBtn.
        /// </summary>
        public static string common_doneBtn {
            get {
                return ResourceManager.GetString("common_doneBtn", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up on each read like every other label.
        /// </summary>
        public static string common_dontremindme {
            get {
                return ResourceManager.GetString("common_dontremindme", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate key from any appt_ update labels.
        /// </summary>
        public static string common_edit {
            get {
                return ResourceManager.GetString("common_edit", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns a label only; no amount is parsed or checked here.
        /// </summary>
        public static string common_enterCustomAmount {
            get {
                return ResourceManager.GetString("common_enterCustomAmount", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_connectionError and common_requestFailed.
        /// </summary>
        public static string common_error {
            get {
                return ResourceManager.GetString("common_error", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_saveAndExit and common_close.
        /// </summary>
        public static string common_exit {
            get {
                return ResourceManager.GetString("common_exit", resourceCulture);
            }
        }
        
        /// <summary>
        /// No expiry date is appended; only the fixed word is returned.
        /// </summary>
        public static string common_expires {
            get {
                return ResourceManager.GetString("common_expires", resourceCulture);
            }
        }
        
        /// <summary>
        /// Kept apart from appt_rateAppointment and appt_leaveFeedback.
        /// </summary>
        public static string common_howDidItGo {
            get {
                return ResourceManager.GetString("common_howDidItGo", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_termsAndConditions; the two are read independently.
        /// </summary>
        public static string common_iAgreeToThe {
            get {
                return ResourceManager.GetString("common_iAgreeToThe", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resolved on demand from the current culture.
        /// </summary>
        public static string common_ignore {
            get {
                return ResourceManager.GetString("common_ignore", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_businessId; the getter performs no validation.
        /// </summary>
        public static string common_invalidBusinessId {
            get {
                return ResourceManager.GetString("common_invalidBusinessId", resourceCulture);
            }
        }
        
        /// <summary>
        /// Kept apart from common_sorry and common_weAreSorry.
        /// </summary>
        public static string common_itsUsNotYou {
            get {
                return ResourceManager.GetString("common_itsUsNotYou", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter adds no timestamp; any date shown with it comes from the caller.
        /// </summary>
        public static string common_lastSynchedOn {
            get {
                return ResourceManager.GetString("common_lastSynchedOn", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from class_late, even though both end in late.
        /// </summary>
        public static string common_late {
            get {
                return ResourceManager.GetString("common_late", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_locationLabel below.
        /// </summary>
        public static string common_location {
            get {
                return ResourceManager.GetString("common_location", resourceCulture);
            }
        }
        
        /// <summary>
        /// Its own entry, independent of common_location.
        /// </summary>
        public static string common_locationLabel {
            get {
                return ResourceManager.GetString("common_locationLabel", resourceCulture);
            }
        }
        
        /// <summary>
        /// A label only; it carries no login state.
        /// </summary>
        public static string common_loggedAsStaff {
            get {
                return ResourceManager.GetString("common_loggedAsStaff", resourceCulture);
            }
        }
        
        /// <summary>
        /// Paired by meaning with common_old, but each is its own key.
        /// </summary>
        public static string common_new {
            get {
                return ResourceManager.GetString("common_new", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_previous.
        /// </summary>
        public static string common_next {
            get {
                return ResourceManager.GetString("common_next", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_no_keepWhatIHave, which is a longer entry.
        /// </summary>
        public static string common_no {
            get {
                return ResourceManager.GetString("common_no", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up separately from common_no.
        /// </summary>
        public static string common_no_keepWhatIHave {
            get {
                return ResourceManager.GetString("common_no_keepWhatIHave", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of common_skip and common_ignore.
        /// </summary>
        public static string common_notYet {
            get {
                return ResourceManager.GetString("common_notYet", resourceCulture);
            }
        }
        
        /// <summary>
        /// Key spelled numberODaysToSync; the resource entry must use that exact spelling for the
        /// lookup to succeed.
        /// </summary>
        public static string common_numberODaysToSync {
            get {
                return ResourceManager.GetString("common_numberODaysToSync", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_confirmBtn and common_yes.
        /// </summary>
        public static string common_ok {
            get {
                return ResourceManager.GetString("common_ok", resourceCulture);
            }
        }
        
        /// <summary>
        /// Counterpart in name only to common_new; both resolve separately.
        /// </summary>
        public static string common_old {
            get {
                return ResourceManager.GetString("common_old", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up per read.
        /// </summary>
        public static string common_other {
            get {
                return ResourceManager.GetString("common_other", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_pricing_paid under the pricing group.
        /// </summary>
        public static string common_paid {
            get {
                return ResourceManager.GetString("common_paid", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from appt_payment_payApp and pay_ keys.
        /// </summary>
        public static string common_pay {
            get {
                return ResourceManager.GetString("common_pay", resourceCulture);
            }
        }
        
        /// <summary>
        /// Unrelated entry to appt_status_paymentRequired.
        /// </summary>
        public static string common_paymentRequired {
            get {
                return ResourceManager.GetString("common_paymentRequired", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_pricing_points and loyalty_points_header.
        /// </summary>
        public static string common_points {
            get {
                return ResourceManager.GetString("common_points", resourceCulture);
            }
        }
        
        /// <summary>
        /// Kept apart from appt_preparingToBook.
        /// </summary>
        public static string common_preparingToSend {
            get {
                return ResourceManager.GetString("common_preparingToSend", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of common_next.
        /// </summary>
        public static string common_previous {
            get {
                return ResourceManager.GetString("common_previous", resourceCulture);
            }
        }
        
        /// <summary>
        /// First of the common_pricing_ line-item labels; these getters apply no amount or currency
        /// formatting.
        /// </summary>
        public static string common_pricing_addOn {
            get {
                return ResourceManager.GetString("common_pricing_addOn", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_pricing_balanceDue below.
        /// </summary>
        public static string common_pricing_balance {
            get {
                return ResourceManager.GetString("common_pricing_balance", resourceCulture);
            }
        }
        
        /// <summary>
        /// Its own key, separate from common_pricing_balance.
        /// </summary>
        public static string common_pricing_balanceDue {
            get {
                return ResourceManager.GetString("common_pricing_balanceDue", resourceCulture);
            }
        }
        
        /// <summary>
        /// Unrelated to the deposit variants under appt_ such as appt_bookAndpay_deposit.
        /// </summary>
        public static string common_pricing_deposit {
            get {
                return ResourceManager.GetString("common_pricing_deposit", resourceCulture);
            }
        }
        
        /// <summary>
        /// A label only; no discount value is computed here.
        /// </summary>
        public static string common_pricing_discount {
            get {
                return ResourceManager.GetString("common_pricing_discount", resourceCulture);
            }
        }
        
        /// <summary>
        /// Fetched on each read under its own key.
        /// </summary>
        public static string common_pricing_mobileFee {
            get {
                return ResourceManager.GetString("common_pricing_mobileFee", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_paid outside the pricing group.
        /// </summary>
        public static string common_pricing_paid {
            get {
                return ResourceManager.GetString("common_pricing_paid", resourceCulture);
            }
        }
        
        /// <summary>
        /// Kept apart from common_pay and common_pricing_paid.
        /// </summary>
        public static string common_pricing_payment {
            get {
                return ResourceManager.GetString("common_pricing_payment", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_points and loyalty_points_header.
        /// </summary>
        public static string common_pricing_points {
            get {
                return ResourceManager.GetString("common_pricing_points", resourceCulture);
            }
        }
        
        /// <summary>
        /// Its own entry; the price itself is not part of the returned text.
        /// </summary>
        public static string common_pricing_price {
            get {
                return ResourceManager.GetString("common_pricing_price", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from package_redeemFromPackage, which is a different key.
        /// </summary>
        public static string common_pricing_redeemedFromPackage {
            get {
                return ResourceManager.GetString("common_pricing_redeemedFromPackage", resourceCulture);
            }
        }
        
        /// <summary>
        /// One of three summary labels with common_pricing_tax and common_pricing_total.
        /// </summary>
        public static string common_pricing_subtotal {
            get {
                return ResourceManager.GetString("common_pricing_subtotal", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns the label, not a tax amount.
        /// </summary>
        public static string common_pricing_tax {
            get {
                return ResourceManager.GetString("common_pricing_tax", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last pricing label; like the others it holds text only.
        /// </summary>
        public static string common_pricing_total {
            get {
                return ResourceManager.GetString("common_pricing_total", resourceCulture);
            }
        }
        
        /// <summary>
        /// Lower-case p; common_Purchased below is a different key with a capital P.
        /// </summary>
        public static string common_purchase {
            get {
                return ResourceManager.GetString("common_purchase", resourceCulture);
            }
        }
        
        /// <summary>
        /// The capital P is part of the key and must match the resource entry exactly.
        /// </summary>
        public static string common_Purchased {
            get {
                return ResourceManager.GetString("common_Purchased", resourceCulture);
            }
        }
        
        /// <summary>
        /// Paired with common_readMore; each resolves separately.
        /// </summary>
        public static string common_readLess {
            get {
                return ResourceManager.GetString("common_readLess", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of common_readLess above.
        /// </summary>
        public static string common_readMore {
            get {
                return ResourceManager.GetString("common_readMore", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from widget_RecoverAccount and the recoverAccount_ group.
        /// </summary>
        public static string common_recoverAccount {
            get {
                return ResourceManager.GetString("common_recoverAccount", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from package_redeem and package_redeemFromPackage.
        /// </summary>
        public static string common_redeem {
            get {
                return ResourceManager.GetString("common_redeem", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up independently of usr_referralCode.
        /// </summary>
        public static string common_referral {
            get {
                return ResourceManager.GetString("common_referral", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns text only; no refresh is triggered.
        /// </summary>
        public static string common_refreshPage {
            get {
                return ResourceManager.GetString("common_refreshPage", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from appt_removeService and appt_removeAddOn.
        /// </summary>
        public static string common_remove {
            get {
                return ResourceManager.GetString("common_remove", resourceCulture);
            }
        }
        
        /// <summary>
        /// Singular entry, distinct from appt_requests.
        /// </summary>
        public static string common_request {
            get {
                return ResourceManager.GetString("common_request", resourceCulture);
            }
        }
        
        /// <summary>
        /// Kept apart from common_connectionError and common_error.
        /// </summary>
        public static string common_requestFailed {
            get {
                return ResourceManager.GetString("common_requestFailed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Text only; the getter checks no permission.
        /// </summary>
        public static string common_requiresPermission {
            get {
                return ResourceManager.GetString("common_requiresPermission", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from appt_rescheduleRequest and appt_closeRescheduling.
        /// </summary>
        public static string common_reschedule {
            get {
                return ResourceManager.GetString("common_reschedule", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of common_exit.
        /// </summary>
        public static string common_saveAndExit {
            get {
                return ResourceManager.GetString("common_saveAndExit", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up per read from the current culture.
        /// </summary>
        public static string common_selectAnOption {
            get {
                return ResourceManager.GetString("common_selectAnOption", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key ends in PaymentM as written; it must match the resource entry exactly.
        /// </summary>
        public static string common_selectDifferentPaymentM {
            get {
                return ResourceManager.GetString("common_selectDifferentPaymentM", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_takeAPhoto and common_sendFromLibrary.
        /// </summary>
        public static string common_sendAPhoto {
            get {
                return ResourceManager.GetString("common_sendAPhoto", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_sendAPhoto.
        /// </summary>
        public static string common_sendFromLibrary {
            get {
                return ResourceManager.GetString("common_sendFromLibrary", resourceCulture);
            }
        }
        
        /// <summary>
        /// Kept apart from appt_sessionExpired; both keys are needed for both places.
        /// </summary>
        public static string common_sessionExpired {
            get {
                return ResourceManager.GetString("common_sessionExpired", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of common_notYet and common_ignore.
        /// </summary>
        public static string common_skip {
            get {
                return ResourceManager.GetString("common_skip", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resolved fresh each time it is read.
        /// </summary>
        public static string common_something_changed {
            get {
                return ResourceManager.GetString("common_something_changed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_weAreSorry and common_itsUsNotYou.
        /// </summary>
        public static string common_sorry {
            get {
                return ResourceManager.GetString("common_sorry", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_submitBtn and common_submitted.
        /// </summary>
        public static string common_submit {
            get {
                return ResourceManager.GetString("common_submit", resourceCulture);
            }
        }
        
        /// <summary>
        /// Its own entry apart from common_submit.
        /// </summary>
        public static string common_submitBtn {
            get {
                return ResourceManager.GetString("common_submitBtn", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from consult_submitted_title.
        /// </summary>
        public static string common_submitted {
            get {
                return ResourceManager.GetString("common_submitted", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from usr_profile_updateSuccess and common_uploadComplete.
        /// </summary>
        public static string common_success {
            get {
                return ResourceManager.GetString("common_success", resourceCulture);
            }
        }
        
        /// <summary>
        /// A label only; no sync is started or tracked here.
        /// </summary>
        public static string common_syncInProgress {
            get {
                return ResourceManager.GetString("common_syncInProgress", resourceCulture);
            }
        }
        
        /// <summary>
        /// Kept apart from common_syncInProgress.
        /// </summary>
        public static string common_syncNow {
            get {
                return ResourceManager.GetString("common_syncNow", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of common_sendAPhoto.
        /// </summary>
        public static string common_takeAPhoto {
            get {
                return ResourceManager.GetString("common_takeAPhoto", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_iAgreeToThe; the two are read independently.
        /// </summary>
        public static string common_termsAndConditions {
            get {
                return ResourceManager.GetString("common_termsAndConditions", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up per read like every label.
        /// </summary>
        public static string common_thankYou {
            get {
                return ResourceManager.GetString("common_thankYou", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from appt_addTip, appt_setTip and appt_tipAmount.
        /// </summary>
        public static string common_tip {
            get {
                return ResourceManager.GetString("common_tip", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_refreshPage.
        /// </summary>
        public static string common_tryAgain {
            get {
                return ResourceManager.GetString("common_tryAgain", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resolved against the current culture at each access.
        /// </summary>
        public static string common_unavailable {
            get {
                return ResourceManager.GetString("common_unavailable", resourceCulture);
            }
        }
        
        /// <summary>
        /// Paired with common_uploadFailed; each is its own key.
        /// </summary>
        public static string common_uploadComplete {
            get {
                return ResourceManager.GetString("common_uploadComplete", resourceCulture);
            }
        }
        
        /// <summary>
        /// Kept apart from common_requestFailed.
        /// </summary>
        public static string common_uploadFailed {
            get {
                return ResourceManager.GetString("common_uploadFailed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_uploadPhotosBtn below.
        /// </summary>
        public static string common_uploadPhotos {
            get {
                return ResourceManager.GetString("common_uploadPhotos", resourceCulture);
            }
        }
        
        /// <summary>
        /// Its own entry, separate from common_uploadPhotos.
        /// </summary>
        public static string common_uploadPhotosBtn {
            get {
                return ResourceManager.GetString("common_uploadPhotosBtn", resourceCulture);
            }
        }
        
        /// <summary>
        /// First of two common_version_ labels; the getter compares no versions.
        /// </summary>
        public static string common_version_updateAvailable {
            get {
                return ResourceManager.GetString("common_version_updateAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_version_updateAvailable.
        /// </summary>
        public static string common_version_upgradeNow {
            get {
                return ResourceManager.GetString("common_version_upgradeNow", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up on each read.
        /// </summary>
        public static string common_wait {
            get {
                return ResourceManager.GetString("common_wait", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_sorry.
        /// </summary>
        public static string common_weAreSorry {
            get {
                return ResourceManager.GetString("common_weAreSorry", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_yes_payWith and common_yesAllow.
        /// </summary>
        public static string common_yes {
            get {
                return ResourceManager.GetString("common_yes", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter inserts no payment method name; the raw resource text is returned.
        /// </summary>
        public static string common_yes_payWith {
            get {
                return ResourceManager.GetString("common_yes_payWith", resourceCulture);
            }
        }
        
        /// <summary>
        /// Its own key, independent of common_yes.
        /// </summary>
        public static string common_yesAllow {
            get {
                return ResourceManager.GetString("common_yesAllow", resourceCulture);
            }
        }
        
        /// <summary>
        /// consult_ keys start here; the getter returns text and changes no consultation state.
        /// </summary>
        public static string consult_closeConsultationRequest {
            get {
                return ResourceManager.GetString("consult_closeConsultationRequest", resourceCulture);
            }
        }
        
        /// <summary>
        /// The capital C is part of the key and must match the resource entry.
        /// </summary>
        public static string consult_Consultations {
            get {
                return ResourceManager.GetString("consult_Consultations", resourceCulture);
            }
        }
        
        /// <summary>
        /// First of four consult_status_ labels, each a separate entry.
        /// </summary>
        public static string consult_status_approved {
            get {
                return ResourceManager.GetString("consult_status_approved", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from appt_status_pendingApproval.
        /// </summary>
        public static string consult_status_pending {
            get {
                return ResourceManager.GetString("consult_status_pending", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from appt_status_rejected and appt_rejected.
        /// </summary>
        public static string consult_status_rejected {
            get {
                return ResourceManager.GetString("consult_status_rejected", resourceCulture);
            }
        }
        
        /// <summary>
        /// Kept apart from svc_bookSuggestedService.
        /// </summary>
        public static string consult_status_serviceSuggested {
            get {
                return ResourceManager.GetString("consult_status_serviceSuggested", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_submitted.
        /// </summary>
        public static string consult_submitted_title {
            get {
                return ResourceManager.GetString("consult_submitted_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// form_ keys start here; form_alert_goToForms and form_alert_incomplete_title are separate
        /// entries.
        /// </summary>
        public static string form_alert_goToForms {
            get {
                return ResourceManager.GetString("form_alert_goToForms", resourceCulture);
            }
        }
        
        /// <summary>
        /// Its own key despite the shared form_alert_ prefix.
        /// </summary>
        public static string form_alert_incomplete_title {
            get {
                return ResourceManager.GetString("form_alert_incomplete_title", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns a label only; no form is assigned by this getter.
        /// </summary>
        public static string form_assign_form {
            get {
                return ResourceManager.GetString("form_assign_form", resourceCulture);
            }
        }
        
        /// <summary>
        /// No date is appended; only the fixed text comes back.
        /// </summary>
        public static string form_completed_date {
            get {
                return ResourceManager.GetString("form_completed_date", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from form_incomplete_forms and form_outdated_forms.
        /// </summary>
        public static string form_completed_forms {
            get {
                return ResourceManager.GetString("form_completed_forms", resourceCulture);
            }
        }
        
        /// <summary>
        /// Text only; nothing is copied by this getter.
        /// </summary>
        public static string form_copy_form_url {
            get {
                return ResourceManager.GetString("form_copy_form_url", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of form_view_form.
        /// </summary>
        public static string form_download_form {
            get {
                return ResourceManager.GetString("form_download_form", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like form_completed_date, carries no date value itself.
        /// </summary>
        public static string form_expired_date {
            get {
                return ResourceManager.GetString("form_expired_date", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from appt_form and menu_myForms.
        /// </summary>
        public static string form_forms {
            get {
                return ResourceManager.GetString("form_forms", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from form_forms.
        /// </summary>
        public static string form_forms_required {
            get {
                return ResourceManager.GetString("form_forms_required", resourceCulture);
            }
        }
        
        /// <summary>
        /// Its own entry among the three form list labels.
        /// </summary>
        public static string form_incomplete_forms {
            get {
                return ResourceManager.GetString("form_incomplete_forms", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of form_completed_forms.
        /// </summary>
        public static string form_outdated_forms {
            get {
                return ResourceManager.GetString("form_outdated_forms", resourceCulture);
            }
        }
        
        /// <summary>
        /// A label only; no reminder is sent here.
        /// </summary>
        public static string form_resend_form_reminder {
            get {
                return ResourceManager.GetString("form_resend_form_reminder", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from form_download_form.
        /// </summary>
        public static string form_view_form {
            get {
                return ResourceManager.GetString("form_view_form", resourceCulture);
            }
        }
        
        /// <summary>
        /// The only loyalty_ key; distinct from common_points and common_pricing_points.
        /// </summary>
        public static string loyalty_points_header {
            get {
                return ResourceManager.GetString("loyalty_points_header", resourceCulture);
            }
        }
        
        /// <summary>
        /// menu_ keys start here; each menu label is a separate entry resolved per read.
        /// </summary>
        public static string menu_account {
            get {
                return ResourceManager.GetString("menu_account", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up fresh each time it is read.
        /// </summary>
        public static string menu_activity {
            get {
                return ResourceManager.GetString("menu_activity", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of menu_videos and menu_photos.
        /// </summary>
        public static string menu_blog {
            get {
                return ResourceManager.GetString("menu_blog", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from appt_wizard_chooseCategory.
        /// </summary>
        public static string menu_categories {
            get {
                return ResourceManager.GetString("menu_categories", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from consult_Consultations.
        /// </summary>
        public static string menu_consultation {
            get {
                return ResourceManager.GetString("menu_consultation", resourceCulture);
            }
        }
        
        /// <summary>
        /// Kept apart from appt_history.
        /// </summary>
        public static string menu_history {
            get {
                return ResourceManager.GetString("menu_history", resourceCulture);
            }
        }
        
        /// <summary>
        /// Text only; the getter performs no logout.
        /// </summary>
        public static string menu_logout {
            get {
                return ResourceManager.GetString("menu_logout", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from loyalty_points_header.
        /// </summary>
        public static string menu_loyalty {
            get {
                return ResourceManager.GetString("menu_loyalty", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from appt_appointments.
        /// </summary>
        public static string menu_myAppointments {
            get {
                return ResourceManager.GetString("menu_myAppointments", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of form_forms.
        /// </summary>
        public static string menu_myForms {
            get {
                return ResourceManager.GetString("menu_myForms", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from menu_package and package_packages.
        /// </summary>
        public static string menu_myPackages {
            get {
                return ResourceManager.GetString("menu_myPackages", resourceCulture);
            }
        }
        
        /// <summary>
        /// Its own key apart from menu_myPackages.
        /// </summary>
        public static string menu_package {
            get {
                return ResourceManager.GetString("menu_package", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from pay_ keys.
        /// </summary>
        public static string menu_payments {
            get {
                return ResourceManager.GetString("menu_payments", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of menu_videos.
        /// </summary>
        public static string menu_photos {
            get {
                return ResourceManager.GetString("menu_photos", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from menu_settings.
        /// </summary>
        public static string menu_preferences {
            get {
                return ResourceManager.GetString("menu_preferences", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up per read.
        /// </summary>
        public static string menu_promos {
            get {
                return ResourceManager.GetString("menu_promos", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from usr_registerBtn.
        /// </summary>
        public static string menu_register {
            get {
                return ResourceManager.GetString("menu_register", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from appt_wizard_chooseService and svc_servicesCount.
        /// </summary>
        public static string menu_services {
            get {
                return ResourceManager.GetString("menu_services", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of menu_preferences.
        /// </summary>
        public static string menu_settings {
            get {
                return ResourceManager.GetString("menu_settings", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resolved against the current culture.
        /// </summary>
        public static string menu_specialRequest {
            get {
                return ResourceManager.GetString("menu_specialRequest", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from menu_photos and menu_blog.
        /// </summary>
        public static string menu_videos {
            get {
                return ResourceManager.GetString("menu_videos", resourceCulture);
            }
        }
        
        /// <summary>
        /// No user name is inserted by this getter; it returns the resource text unchanged.
        /// </summary>
        public static string menu_welcome_userName {
            get {
                return ResourceManager.GetString("menu_welcome_userName", resourceCulture);
            }
        }
        
        /// <summary>
        /// package_ keys start here; the getter inserts no location.
        /// </summary>
        public static string package_availableAt {
            get {
                return ResourceManager.GetString("package_availableAt", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_purchase.
        /// </summary>
        public static string package_buy {
            get {
                return ResourceManager.GetString("package_buy", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from package_redeem and package_redeemed.
        /// </summary>
        public static string package_cannotRedeem {
            get {
                return ResourceManager.GetString("package_cannotRedeem", resourceCulture);
            }
        }
        
        /// <summary>
        /// No count is inserted; the caller supplies any number shown with it.
        /// </summary>
        public static string package_classesCount {
            get {
                return ResourceManager.GetString("package_classesCount", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of common_expires.
        /// </summary>
        public static string package_expired {
            get {
                return ResourceManager.GetString("package_expired", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up on each read.
        /// </summary>
        public static string package_packageIncludes {
            get {
                return ResourceManager.GetString("package_packageIncludes", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from menu_package and menu_myPackages.
        /// </summary>
        public static string package_packages {
            get {
                return ResourceManager.GetString("package_packages", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like package_classesCount, a raw string with no number filled in.
        /// </summary>
        public static string package_packagesCount {
            get {
                return ResourceManager.GetString("package_packagesCount", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_redeem and package_redeemFromPackage.
        /// </summary>
        public static string package_redeem {
            get {
                return ResourceManager.GetString("package_redeem", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from package_redeemedBtn below.
        /// </summary>
        public static string package_redeemed {
            get {
                return ResourceManager.GetString("package_redeemed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Its own entry apart from package_redeemed.
        /// </summary>
        public static string package_redeemedBtn {
            get {
                return ResourceManager.GetString("package_redeemedBtn", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_pricing_redeemedFromPackage.
        /// </summary>
        public static string package_redeemFromPackage {
            get {
                return ResourceManager.GetString("package_redeemFromPackage", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from svc_servicesCount; neither getter inserts a count.
        /// </summary>
        public static string package_servicesCount {
            get {
                return ResourceManager.GetString("package_servicesCount", resourceCulture);
            }
        }
        
        /// <summary>
        /// Text only; stock is not checked here.
        /// </summary>
        public static string package_soldOut {
            get {
                return ResourceManager.GetString("package_soldOut", resourceCulture);
            }
        }
        
        /// <summary>
        /// pay_ keys start here; pay_addCard and pay_addCardBtn are separate entries.
        /// </summary>
        public static string pay_addCard {
            get {
                return ResourceManager.GetString("pay_addCard", resourceCulture);
            }
        }
        
        /// <summary>
        /// Its own key apart from pay_addCard.
        /// </summary>
        public static string pay_addCardBtn {
            get {
                return ResourceManager.GetString("pay_addCardBtn", resourceCulture);
            }
        }
        
        /// <summary>
        /// A field label only; no card number is handled by this getter.
        /// </summary>
        public static string pay_cardNumber {
            get {
                return ResourceManager.GetString("pay_cardNumber", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_expires and form_expired_date.
        /// </summary>
        public static string pay_expiryDate {
            get {
                return ResourceManager.GetString("pay_expiryDate", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from pay_paymentFailed.
        /// </summary>
        public static string pay_paymentCancelled {
            get {
                return ResourceManager.GetString("pay_paymentCancelled", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from appt_paymentNotProcessed and appt_paymentNotAuthorized.
        /// </summary>
        public static string pay_paymentFailed {
            get {
                return ResourceManager.GetString("pay_paymentFailed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns a label only; no checkout is started.
        /// </summary>
        public static string pay_paypalCheckout {
            get {
                return ResourceManager.GetString("pay_paypalCheckout", resourceCulture);
            }
        }
        
        /// <summary>
        /// push_btn_ keys start here; each button label is its own entry.
        /// </summary>
        public static string push_btn_bookNow {
            get {
                return ResourceManager.GetString("push_btn_bookNow", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of the other push_btn_ labels.
        /// </summary>
        public static string push_btn_checkItOut {
            get {
                return ResourceManager.GetString("push_btn_checkItOut", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up per read.
        /// </summary>
        public static string push_btn_learnMore {
            get {
                return ResourceManager.GetString("push_btn_learnMore", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from push_btn_bookNow.
        /// </summary>
        public static string push_btn_shopNow {
            get {
                return ResourceManager.GetString("push_btn_shopNow", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from form_view_form.
        /// </summary>
        public static string push_btn_view {
            get {
                return ResourceManager.GetString("push_btn_view", resourceCulture);
            }
        }
        
        /// <summary>
        /// No promo code value is inserted; the text is returned as stored.
        /// </summary>
        public static string push_promoCode {
            get {
                return ResourceManager.GetString("push_promoCode", resourceCulture);
            }
        }
        
        /// <summary>
        /// Paired with quote_extended; both are separate from appt_extendQuote_ keys.
        /// </summary>
        public static string quote_cannotExtend {
            get {
                return ResourceManager.GetString("quote_cannotExtend", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from quote_cannotExtend.
        /// </summary>
        public static string quote_extended {
            get {
                return ResourceManager.GetString("quote_extended", resourceCulture);
            }
        }
        
        /// <summary>
        /// recoverAccount_ keys start here, separate from common_recoverAccount and
        /// widget_RecoverAccount.
        /// </summary>
        public static string recoverAccount_access {
            get {
                return ResourceManager.GetString("recoverAccount_access", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of usr_loginBtn.
        /// </summary>
        public static string recoverAccount_login {
            get {
                return ResourceManager.GetString("recoverAccount_login", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from recoverAccount_sendcodeTo and recoverAccount_sendnew.
        /// </summary>
        public static string recoverAccount_sendcode {
            get {
                return ResourceManager.GetString("recoverAccount_sendcode", resourceCulture);
            }
        }
        
        /// <summary>
        /// No destination is inserted; the raw resource text is returned.
        /// </summary>
        public static string recoverAccount_sendcodeTo {
            get {
                return ResourceManager.GetString("recoverAccount_sendcodeTo", resourceCulture);
            }
        }
        
        /// <summary>
        /// Its own entry apart from recoverAccount_sendcode.
        /// </summary>
        public static string recoverAccount_sendnew {
            get {
                return ResourceManager.GetString("recoverAccount_sendnew", resourceCulture);
            }
        }
        
        /// <summary>
        /// The capital S in Schedule is part of the key and must match the resource entry.
        /// </summary>
        public static string sched_Schedule {
            get {
                return ResourceManager.GetString("sched_Schedule", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Simplicity_ prefix starts with a capital S, which the resource entry must match.
        /// </summary>
        public static string Simplicity_DeliveryDate {
            get {
                return ResourceManager.GetString("Simplicity_DeliveryDate", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from Simplicity_DeliveryDate; no date is inserted.
        /// </summary>
        public static string Simplicity_Estimated_DeliveryDate {
            get {
                return ResourceManager.GetString("Simplicity_Estimated_DeliveryDate", resourceCulture);
            }
        }
        
        /// <summary>
        /// Key spelled subsatus_checkedIn, unlike the substatus_ keys around it; lookups match that
        /// exact spelling.
        /// </summary>
        public static string subsatus_checkedIn {
            get {
                return ResourceManager.GetString("subsatus_checkedIn", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from subsatus_checkedIn above.
        /// </summary>
        public static string substatus_checkIn {
            get {
                return ResourceManager.GetString("substatus_checkIn", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from substatus_confirmed and substatus_notConfirmed.
        /// </summary>
        public static string substatus_arrived {
            get {
                return ResourceManager.GetString("substatus_arrived", resourceCulture);
            }
        }
        
        /// <summary>
        /// Paired with substatus_notConfirmed; each resolves independently.
        /// </summary>
        public static string substatus_confirmed {
            get {
                return ResourceManager.GetString("substatus_confirmed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Its own entry apart from substatus_confirmed.
        /// </summary>
        public static string substatus_notConfirmed {
            get {
                return ResourceManager.GetString("substatus_notConfirmed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Text only; the getter counts no clients.
        /// </summary>
        public static string substatus_youHaveClientsCheckIn {
            get {
                return ResourceManager.GetString("substatus_youHaveClientsCheckIn", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from consult_status_serviceSuggested.
        /// </summary>
        public static string svc_bookSuggestedService {
            get {
                return ResourceManager.GetString("svc_bookSuggestedService", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from package_servicesCount; no count is filled in.
        /// </summary>
        public static string svc_servicesCount {
            get {
                return ResourceManager.GetString("svc_servicesCount", resourceCulture);
            }
        }
        
        /// <summary>
        /// usr_ keys start here; usr_activate and usr_activateAccount are separate entries.
        /// </summary>
        public static string usr_activate {
            get {
                return ResourceManager.GetString("usr_activate", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from recoverAccount_sendnew.
        /// </summary>
        public static string usr_activate_resendCode {
            get {
                return ResourceManager.GetString("usr_activate_resendCode", resourceCulture);
            }
        }
        
        /// <summary>
        /// Its own key apart from usr_activate.
        /// </summary>
        public static string usr_activateAccount {
            get {
                return ResourceManager.GetString("usr_activateAccount", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of common_businessId.
        /// </summary>
        public static string usr_addBusiness {
            get {
                return ResourceManager.GetString("usr_addBusiness", resourceCulture);
            }
        }
        
        /// <summary>
        /// A field label only; no date is formatted.
        /// </summary>
        public static string usr_birthdate {
            get {
                return ResourceManager.GetString("usr_birthdate", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from usr_password.
        /// </summary>
        public static string usr_confirmPassword {
            get {
                return ResourceManager.GetString("usr_confirmPassword", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from usr_email_exists.
        /// </summary>
        public static string usr_email {
            get {
                return ResourceManager.GetString("usr_email", resourceCulture);
            }
        }
        
        /// <summary>
        /// Paired with usr_phone_exists; each is a separate entry.
        /// </summary>
        public static string usr_email_exists {
            get {
                return ResourceManager.GetString("usr_email_exists", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from usr_lastName.
        /// </summary>
        public static string usr_firstName {
            get {
                return ResourceManager.GetString("usr_firstName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from usr_forgotPassword.
        /// </summary>
        public static string usr_forgot_pass_option {
            get {
                return ResourceManager.GetString("usr_forgot_pass_option", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of usr_forgot_pass_option.
        /// </summary>
        public static string usr_forgotPassword {
            get {
                return ResourceManager.GetString("usr_forgotPassword", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up per read.
        /// </summary>
        public static string usr_lastName {
            get {
                return ResourceManager.GetString("usr_lastName", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from usr_addBusiness.
        /// </summary>
        public static string usr_linkAccount {
            get {
                return ResourceManager.GetString("usr_linkAccount", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from common_requestFailed.
        /// </summary>
        public static string usr_login_failed {
            get {
                return ResourceManager.GetString("usr_login_failed", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of recoverAccount_login.
        /// </summary>
        public static string usr_loginBtn {
            get {
                return ResourceManager.GetString("usr_loginBtn", resourceCulture);
            }
        }
        
        /// <summary>
        /// Resolved against the current culture.
        /// </summary>
        public static string usr_myFavorites {
            get {
                return ResourceManager.GetString("usr_myFavorites", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from usr_password_placeholder and usr_confirmPassword.
        /// </summary>
        public static string usr_password {
            get {
                return ResourceManager.GetString("usr_password", resourceCulture);
            }
        }
        
        /// <summary>
        /// Its own entry apart from usr_password.
        /// </summary>
        public static string usr_password_placeholder {
            get {
                return ResourceManager.GetString("usr_password_placeholder", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from usr_email_exists.
        /// </summary>
        public static string usr_phone_exists {
            get {
                return ResourceManager.GetString("usr_phone_exists", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from usr_phone_exists.
        /// </summary>
        public static string usr_phoneNumber {
            get {
                return ResourceManager.GetString("usr_phoneNumber", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of common_referral.
        /// </summary>
        public static string usr_referralCode {
            get {
                return ResourceManager.GetString("usr_referralCode", resourceCulture);
            }
        }
        
        /// <summary>
        /// Distinct from menu_register.
        /// </summary>
        public static string usr_registerBtn {
            get {
                return ResourceManager.GetString("usr_registerBtn", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from common_success.
        /// </summary>
        public static string usr_profile_updateSuccess {
            get {
                return ResourceManager.GetString("usr_profile_updateSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        /// Looked up on each read.
        /// </summary>
        public static string usr_rememberMe {
            get {
                return ResourceManager.GetString("usr_rememberMe", resourceCulture);
            }
        }
        
        /// <summary>
        /// Independent of appt_ booking labels.
        /// </summary>
        public static string usr_svc_nothingBooked {
            get {
                return ResourceManager.GetString("usr_svc_nothingBooked", resourceCulture);
            }
        }
        
        /// <summary>
        /// Separate from usr_password_placeholder.
        /// </summary>
        public static string usr_username_placeholder {
            get {
                return ResourceManager.GetString("usr_username_placeholder", resourceCulture);
            }
        }
        
        /// <summary>
        /// Text only; no notes are loaded by this getter.
        /// </summary>
        public static string usr_viewClientNotes {
            get {
                return ResourceManager.GetString("usr_viewClientNotes", resourceCulture);
            }
        }
        
        /// <summary>
        /// widget_ keys start here; the capital E in EnterCode must match the resource entry.
        /// </summary>
        public static string widget_EnterCode {
            get {
                return ResourceManager.GetString("widget_EnterCode", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returns the rule text only; no password is validated here.
        /// </summary>
        public static string widget_passwordRule {
            get {
                return ResourceManager.GetString("widget_passwordRule", resourceCulture);
            }
        }
        
        /// <summary>
        /// Last property; separate from common_recoverAccount and the recoverAccount_ group, with a
        /// capital R that the entry must match.
        /// </summary>
        public static string widget_RecoverAccount {
            get {
                return ResourceManager.GetString("widget_RecoverAccount", resourceCulture);
            }
        }
    }
}
