using System;
using System.Collections;
using UnityEngine;
using Call911.General;
using Call911.Report;
using Call911.Managers;
using Call911.GameLogic;
using System.Collections.Generic;
using Call911.Police;
using LocalizationEditor;
using Call911.Follower;
using Call911.Behaviour;
using Call911.GUI;

namespace Call911.Behaviour
{
    public class PoliceBehaviourComponent : BaseComponent<BaseLivingThing>, IBehaviour, IEventSubscriber,IInitializable
    {

        public PoliceBase policeBase;
        /// <summary>
        /// Orders waiting behind currentOrder, run first in, first out by executeNextOrder.
        /// </summary>
        public Queue<Order> ordersList = new Queue<Order>();

        [SerializeField] PoliceBehaviourState behaviourState;

        public PoliceBehaviourStatePatrol statePatrol;
        public PoliceBehaviourStateOnway stateOnway;
        public PoliceBehaviourStateFighting stateFighting;
        public PoliceBehaviourStateOnsite stateOnsite;
        public PoliceBehaviourStateChase stateChaseing;
        public PoliceBehaviourStateOff stateOff;


        public Order currentOrder;
        public ReportBase targetReport;

        public UnitPanel relatedPanel;

        // Use this for initialization
        public void Start()
        {
            policeBase = GetComponent<PoliceBase>();

        }

        public ReportBase getTargetReport()
        {
            return targetReport;
        }

        /// <summary>
        /// Only one order runs at a time; a new order executes at once only when nothing is
        /// current.
        /// </summary>
        public void addOrder(Order order)
        {
            if (currentOrder == null)
            {
                currentOrder = order;
                order.execute();
            }
            else
            {
                ordersList.Enqueue(order);
            }
        }

        public void cancelOrders()
        {
            // The current order is dropped without cancel(); only the queued orders get cancel().
            currentOrder = null;

            foreach (Order order in ordersList)
            {
                order.cancel();
            }
            ordersList.Clear();
        }


        void setNewState(string stateName)
        {
            // The sprite and the localisation key are both built from the state name, so each
            // getName value needs a matching "<name>StatusIcon" sprite and a "unitstatus.<name>"
            // entry.
            Sprite statusIcon = Resources.Load<Sprite>("Icons/Status/"+stateName+"StatusIcon");
            Debug.Log("On Set New State = "+stateName);
            if (relatedPanel)
                relatedPanel.SetStatus(LEManager.Get("unitstatus." +stateName), statusIcon);

            PoliceVisual pv = gameObject.GetComponent<PoliceVisual>();
            if (pv)
            {
                pv.statusIcon.sprite = statusIcon;
            }

        }

        public void forceOrder(Order forced)
        {
            cancelOrders();
            addOrder(forced);
        }

        public Order getNextOrder()
        {
            if (ordersList.Count > 0)
                return ordersList.Dequeue();
            else
                return null;
        }

        public void executeNextOrder()
        {
            currentOrder = getNextOrder();
            if (currentOrder != null)
                currentOrder.execute();
        }

        public void changeStateTo(PoliceBehaviourState newState)
        {
            string name = newState.getName();
            Debug.Log("change state to: " + name,this);
            behaviourState = newState;
            setNewState(name);
        }

        public void goOff()
        {
            Debug.LogWarning("Team goes OFF!");
            this.stateOff.setActive();
            // Assumes targetReport is set; goOff is only called from the on-site and fighting
            // states, which require one.
            targetReport.reportInstance.eventScene.removeSquad(this.policeBase.squad);
            this.policeBase.gameObject.SetActive(false);
            Singleton<GameManager>.instance.checkIfEndDuty();
        }

        public void StartLogic()
        {
        }

        public void StopLogic()
        {
        }

        public PoliceBehaviourState getState()
        {
            return behaviourState;
        }

        public string getStateName()
        {
            return behaviourState.getName();
        }

        public void SubscribeToEvents(GameEvents events)
        {
            events.OnCallAllToReport += onCallAllAvailableUnits;
            events.OnReportSelected += OnReportSelected;
        }

        public void UnSubscribeFromEvents(GameEvents events)
        {
            events.OnCallAllToReport -= onCallAllAvailableUnits;
            events.OnReportSelected -= OnReportSelected;
        }

        // INSTRUCTIONS
        public void GoToPlace(Vector3 point, bool changeState = true, System.Action onEnd = null)
        {
            // The assignment is cleared before the forced order, so the previous report no longer
            // lists this unit.
            removeAssignation();
            forceOrder(new OrderGoToPlace(point, policeBase));
            if (changeState)
                stateOnway.setActive();

            // With no callback, arrival returns the unit to patrol.
            if (onEnd == null)
                onEnd = GetReadyForNextCall;

            BaseObject.Follower.GoTo(point, onEnd);
        }

        public void GoToReport(ReportBase report)
        {
            // removeAssignation runs after forceOrder and before the new targetReport is set, so
            // the old report is released before this one is assigned.
            forceOrder(new OrderGoToReport(report, policeBase));
            stateOnway.setActive();

            Debug.Log("Going to a report",this);

            this.GetComponent<PoliceVisual>().setSyreneBlue();

            removeAssignation();
            targetReport = report;




            report.addAssigned(policeBase);


            // If the report's follower is not a GroundFollower this is null and the next line
            // throws. A report that has a path is moving, so the unit chases it instead of driving
            // to a fixed point.
            GroundFollower gf = report.Follower as GroundFollower;

            if (gf.myPath != null)
            {
                stateChaseing.setActive();
                BaseObject.Follower.follow(gf);
            }
            else
            {
                BaseObject.Follower.followedObject = null;
                BaseObject.Follower.GoTo(report.transform.position, OnPositionReach);
            }
        }

        void OnReportSelected(ReportBase report)
        {
            if (report == null)
                return;

            // Only the currently selected team responds; the current state decides whether it
            // obeys.
            if (Singleton<GameManager>.instance.SelectedPoliceTeam == BaseObject)
            {
                Debug.Log("TARGET POINTED!");
                policeBase.GoToReport(report);
            }
            
        }

        void onCallAllAvailableUnits(ReportBase report)
        {
            Debug.Log("CALL ALL UNITS EVENT RECEIVED");
            this.behaviourState.allUnitsCalledTo(report);
        }

        /// <summary>
        /// With a target, this re-targets the report's current position on each arrival and repeats
        /// until a collision switches the state.
        /// </summary>
        void OnPositionReach()
        {
            Debug.Log("OnPositionReach");
            if (targetReport != null)
                BaseObject.Follower.GoTo(targetReport.transform.position, OnPositionReach);
            else
            {

                policeBase.tellOnRadio("offduty", 3, false, string.Empty,false);
                this.statePatrol.setActive();
            }
        }

        public void GetReadyForNextCall()
        {
            Debug.Log("Getting ready for next call", this);
            removeAssignation();

            this.statePatrol.setActive();
            
        }

        public void removeAssignation()
        {
            if (targetReport != null)
            {
                targetReport.assignedTeams.Remove(policeBase);
            }
            targetReport = null;
        }

        // Update is called once per frame
        void Update()
        {
            // Behaviour pauses while game time is not advancing.
            if (getState() != null && Singleton<GameManager>.instance.getGameTimeDelta() > 0)
                getState().behave();
        }

        // inherited from IInitializable
        public void Initialize()
        {
            statePatrol = new PoliceBehaviourStatePatrol(this);
            stateOnway = new PoliceBehaviourStateOnway(this);
            stateFighting = new PoliceBehaviourStateFighting(this);
            stateOnsite = new PoliceBehaviourStateOnsite(this);
            stateChaseing = new PoliceBehaviourStateChase(this);
            stateOff = new PoliceBehaviourStateOff(this);

            // Units start in patrol, but setActive is not called here, so basePoint stays zero
            // until the first behave.
            behaviourState = statePatrol;
        }

    }


    [System.Serializable]
    public class PoliceBehaviourState
    {
        public PoliceBehaviourComponent controller;
        public float timeToThink = 1f;

        public PoliceBehaviourState(PoliceBehaviourComponent controller)
        {
            this.controller = controller;
        }

        virtual public string getName()
        {
            return "DEFAULT";
        }

        virtual public void setActive()
        {
            controller.changeStateTo(this);
            // Any running path is aborted on each state change; Onway, Onsite and Fighting
            // override this and keep the follower moving.
            controller.policeBase.Follower.Abort();
        }

        virtual public void behave()
        {

        }

        virtual public void allUnitsCalledTo(ReportBase report)
        {
            Debug.Log("DEFAULT allUnitsCalledTo");
        }

        virtual public void goToPlace(Vector3 place)
        {
            controller.GoToPlace(place, true,null);
            controller.policeBase.tellOnRadio("go", 3, true, string.Empty,false);
        }

        virtual public void goToReport(ReportBase report)
        {
            Debug.Log("DEFAULT goToReport");
            controller.GoToReport(report);
            report.GetComponent<ReportVisual>().blinkOnSet();
            controller.policeBase.tellOnRadio("go", 3, true,string.Empty,false);
        }

        virtual public void goToBase(Vector3 position)
        {
            Singleton<TutorialManager>.instance.notifyAction(TutorialManager.TUTORIALACTION.SEND);
            controller.GoToPlace(position, true, null);
            controller.policeBase.tellOnRadio("go", 3, true, string.Empty, false);
        }
       
        virtual public void goToBase()
        {
            Debug.Log("DEFAULT goToBase");
        }

        virtual public void targetReached()
        {
            Debug.Log("DEFAULT targetReached");
        }

        virtual public void targetRunsAway()
        {
            Debug.Log("DEFAULT targetRunsAway");
        }

        virtual public void collidesWith(Collider other)
        {

        }

        virtual public bool ReactToVision(ReportBase rb)
        {
            // Visibility works as a probability; a value of 1 or more always triggers. On success
            // the report gains 15 seconds of reaction time.
            if (rb.reportInstance.ofType.visibility >
                UnityEngine.Random.value)
            {
                controller.policeBase.tellOnRadio("isaw", 3, false, rb.reportInstance.ofType.name.ToUpper(), false);
                rb.reportInstance.timeLeftToReact += 15f;
                return true;
            }
            return false;
        }


    }

    public class PoliceBehaviourStateChase : PoliceBehaviourStateOnway
    {
        public PoliceBehaviourStateChase(PoliceBehaviourComponent controller) : base(controller) { }


        override public string getName()
        {
            return "CHASE";
        }
    }

    public class PoliceBehaviourStateFighting : PoliceBehaviourStateOnsite
    {

        public PoliceBehaviourStateFighting(PoliceBehaviourComponent ctrl) : base(ctrl) { }

        /// <summary>
        /// Unlike the base setActive, this does not abort the follower.
        /// </summary>
        override public void setActive()
        {
            atReport = controller.getTargetReport();

            controller.policeBase.GetComponent<PoliceVisual>().setSyreneRed();
            controller.changeStateTo(this);
        }

        override public string getName()
        {
            return "FIGHT";
        }

        override public void behave()
        {
            base.behave();
            PoliceBase pb = controller.BaseObject as PoliceBase; 
            if (!pb.squad.canWork() && controller.getState() == this)
            {
                controller.goOff();
            }
        }

    }

    public class PoliceBehaviourStateOff : PoliceBehaviourState
    {
        public PoliceBehaviourStateOff(PoliceBehaviourComponent ctrl) : base(ctrl) { }

        override public void setActive()
        {
            base.setActive();
        }

        override public void behave()
        {
        }

        override public string getName()
        {
            return "OFF";
        }

        override public void allUnitsCalledTo(ReportBase report)
        {
        }

        override public void collidesWith(Collider other)
        {

        }

        override public bool ReactToVision(ReportBase rb)
        {
            return false;
        }

        override public void goToPlace(Vector3 place)
        {
            
        }

        override public void goToReport(ReportBase report)
        {
        }

        override public void goToBase(Vector3 position)
        {
        }

        override public void goToBase()
        {
        }
    }

   


    public class PoliceBehaviourStateOnsite : PoliceBehaviourState
    {

        public ReportBase atReport;

        public PoliceBehaviourStateOnsite(PoliceBehaviourComponent ctrl) : base(ctrl) { }


        /// <summary>
        /// The unit snaps to the report position, which assumes targetReport is non-null.
        /// </summary>
        override public void setActive()
        {
            atReport = controller.getTargetReport();
            controller.policeBase.transform.position = atReport.transform.position;
            controller.changeStateTo(this);
        }

        override public string getName()
        {
            return "ONSITE";
        }

        override public void goToBase()
        {
            controller.policeBase.tellOnRadio("resolved", 3, true, string.Empty,false);

            Vector3 baseposition = Vector3.zero;
            ObjectBase closest = null;
            // The distance is truncated to int, so bases within the same whole unit tie and the
            // first one found wins.
            int mindist = int.MaxValue;
            foreach(ObjectBase ins in Singleton<GameManager>.instance.infastructureList)
            {
                if(ins.infrastructure.ofType.homeFor.Equals(controller.policeBase.squad.vehicles[0].ofType.type))
                {
                    int dist = (int)Vector3.Distance(ins.transform.position, controller.transform.position);
                    if (mindist > dist)
                    {
                        baseposition = ins.transform.position;
                        closest = ins;
                        mindist = dist;
                    }
                }
            }

            // Only logs; the unit is then sent to Vector3.zero.
            if (closest == null)
            {
                Debug.LogError("Base not found for "+ controller.policeBase.squad.vehicles[0].ofType.type);
            }

            controller.GoToPlace(baseposition);
        }

        override public void goToPlace(Vector3 place)
        {
            if (canLeaveReport())
            {
                controller.policeBase.leaveReportOrder();
                base.goToPlace(place);
            }
        }

        /// <summary>
        /// A unit is held at the report when it is the last team there with injured present, when
        /// its squad is fighting, or when it is the first squad at a "rep_squadblock" report.
        /// </summary>
        public bool canLeaveReport()
        {
            if (atReport == null || atReport.getTeamsOnSite() == null)
                return true;

            if (atReport.getTeamsOnSite().Count == 1 && atReport.reportInstance.eventScene.countType<Injuried>() > 0)
            {
                controller.policeBase.tellOnRadio("unable", 3, true, string.Empty, false);
                return false;
            }

            if (controller.policeBase.squad.isFighting())
            {
                controller.policeBase.tellOnRadio("underfire", 3, true, string.Empty, false);
                return false;
            }

            if (atReport.reportInstance.ofType.id == "rep_squadblock" && atReport.getTeamsOnSite()[0] == controller.policeBase.squad)
            {
                controller.policeBase.tellOnRadio("unable", 3, true, string.Empty, false);
                return false;
            }


            return true;
        }

        override public void goToReport(ReportBase report)
        {
            if (canLeaveReport())
            {
                controller.policeBase.leaveReportOrder();
                base.goToReport(report);
            }
        }

        override public void goToBase(Vector3 position)
        {
            if (canLeaveReport())
            {
                controller.policeBase.leaveReportOrder();
                base.goToBase(position);
            }
        }



        override public bool ReactToVision(ReportBase rb)
        {
            return false;
        }

        override public void behave()
        {
            base.behave();
            PoliceBase pb = controller.BaseObject as PoliceBase;
            if (!pb.squad.canWork())
            {
                controller.goOff();
            }
        }
    }


    public class PoliceBehaviourStateOnway : PoliceBehaviourState
    {

        private float timeToChangeDir = 0f;

        public PoliceBehaviourStateOnway(PoliceBehaviourComponent ctrl) : base(ctrl) { }

        override public string getName()
        {
            return "ONWAY";
        }

        override public void setActive()
        {
            controller.changeStateTo(this);
        }

        override public void behave()
        {
            if (controller.currentOrder != null)
            {
                // An exact type match, so subclasses of OrderGoToReport are ignored.
                if (controller.currentOrder.GetType() == typeof(OrderGoToReport))
                {
                    ReportBase rb = (controller.currentOrder as OrderGoToReport).targetReport;
                    if (rb != null)
                    {
                        if (rb.behaviour.getStateName() == ReportBehaviourComponent.STATE_ONRUN)
                        {
                            // While the target is running, the path is recomputed at most once per
                            // second of game time to limit re-pathing.
                            if (timeToChangeDir <= 0f)
                            {
                                
                                controller.GoToReport(rb);
                                timeToChangeDir = 1.0f;
                            }
                            else
                            {
                                timeToChangeDir -= Singleton<GameManager>.instance.getGameTimeDelta();
                            }
                        }
                    }
                }
            }
        }

        override public void collidesWith(Collider other)
        {
            // Assumes the collider has a parent transform; a root collider throws here.
            ReportBase report = other.gameObject.transform.parent.GetComponent<ReportBase>();

            if (report != null && report == controller.targetReport)
            {

                // Only "police" vehicles slow a fleeing target, at a rate of 10 speed units per
                // second of game time; other units must wait until it stops.
                if (report.GetComponent<GroundFollower>().speed > 0)
                {
                    if (controller.policeBase.squad.vehicles[0].ofType.type == "police")
                    {
                        report.GetComponent<GroundFollower>().speed -= Singleton<GameManager>.instance.getGameTimeDelta()*10;
                    }
                }
                else
                {
                    report.GetComponent<GroundFollower>().acceleration = 0;
                    controller.stateOnsite.setActive();

                    report.reportInstance.eventScene.addSquad(controller.policeBase.squad);


                    if ((Singleton<GameManager>.instance.DisplayedReport == report.reportInstance)
                        || (Singleton<GameManager>.instance.SelectedPoliceTeam == controller.GetComponent<PoliceBase>() && Singleton<GameManager>.instance.DisplayedReport == null))
                    {
                        // The report panel opens automatically only in landscape, and only
                        // for the displayed report or for the selected team when nothing is
                        // displayed.
                        if (GameOrientation.current == GameOrientation.ORIENTATION_MODE.LANDSCAPE)
                        {
                            Singleton<GameManager>.instance.showReportPanel(report.reportInstance);
                        }
                    }


                    controller.GetComponent<BaseFollower>().Abort();

                    report.behaviour.startResolving();

                    report.GetComponent<BaseFollower>().Abort();
                }
            }

            ObjectBase obase = other.gameObject.transform.parent.GetComponent<ObjectBase>();

            // Criminals and injured are dropped on touching an object within 1 unit of the order
            // target; this assumes currentOrder is non-null.
            if(controller.targetReport == null && obase != null && Vector3.Distance(controller.currentOrder.getTargetPlace(), obase.transform.position) < 1f)
            {
                controller.GetComponent<PoliceBase>().dropCriminals();
                controller.GetComponent<PoliceBase>().dropInjuried();
            }
        }
    }

    public class PoliceBehaviourStatePatrol : PoliceBehaviourState
    {

        private Vector3 patrolTarget;
        private Vector3 basePoint = Vector3.zero;
        public PoliceBehaviourStatePatrol(PoliceBehaviourComponent ctrl) : base(ctrl) { }

        public override void setActive()
        {
            base.setActive();

            this.timeToThink = UnityEngine.Random.Range(2f, 5f);

            // The patrol area is centred on where the unit stands when patrol begins.
            this.basePoint = controller.policeBase.transform.position;

            controller.GetComponent<PoliceVisual>().setSyreneNone();
        }

        override public void behave()
        {
            if (!Singleton<GameManager>.instance.dutyMode)
                return;


            if(controller.policeBase.squad.vehicles[0].ofType.patrols)
            {
                // Vector3.zero marks an unset base point, because Initialize sets the state
                // without calling setActive.
                if(basePoint == Vector3.zero)
                {
                    basePoint = controller.policeBase.transform.position;
                }
                this.timeToThink -= Singleton<GameManager>.instance.getGameTimeDelta();
                if (this.timeToThink <= 0f)
                {
                    nextPatrolPoint();



                }
            }
        }

        void nextPatrolPoint()
        {
            // The 30-second timeout makes the unit choose a new point even if arrival never fires;
            // arrival resets the timer to 0.
            this.timeToThink = 30;

            patrolTarget = basePoint;
            

            // The offsets are on x and y, matching the graph, which places roads in the XY plane.
            patrolTarget.x += UnityEngine.Random.Range(-10f, 10f);
            patrolTarget.y += UnityEngine.Random.Range(-10f, 10f);

            controller.GoToPlace(patrolTarget, false,nextPatrolPointNow);
        }

        void nextPatrolPointNow()
        {
            this.timeToThink = 0;
        }

        override public string getName()
        {
            return "PATROL";
        }

        override public void allUnitsCalledTo(ReportBase report)
        {
            this.controller.GoToReport(report);
        }

        override public void collidesWith(Collider other)
        {

        }



        override public bool ReactToVision(ReportBase rb)
        {
            if (base.ReactToVision(rb))
            {
                // Only "police" vehicles divert to what they see, although base.ReactToVision has
                // already radioed and extended the report's time.
                if (controller.policeBase.squad.vehicles[0].ofType.type == "police")
                {
                    controller.policeBase.tellOnRadio("patrolonway", 3, false, string.Empty, false);
                    goToReport(rb);
                    return true;
                }
            }
            return false;
        }

    }
}
